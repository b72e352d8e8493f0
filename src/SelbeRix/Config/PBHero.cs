/*
 * Describes heroes and their skills as plain data read and written by both protobuf-net and
 * XmlSerializer. PBLevelHero and PBHeroPowerConfig each hold a list of PBHero, a PBHero may carry
 * one PBHeroSkill, and a skill holds two PBItemChip values, each a chip id with a count. Lists and
 * nested objects map to XML child elements in their Order, scalars to attributes; the classes hold
 * no logic.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
  /// <summary>
  /// Heroes of a level; the first one flagged best gets the hero power.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBLevelHero")]
  [XmlType(TypeName="PBLevelHero")]
  [global::System.Serializable]
  public class PBLevelHero
  {
    public PBLevelHero() {}

    /// <summary>
    /// Repeated field 1; the list is created empty, so an instance with no heroes yields an empty
    /// list rather than null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name=@"heroes", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [XmlElement("heroes", Order=1)]
    public List<PBHero> heroes = new List<PBHero>();
  }

  /// <summary>
  /// One hero; hero_id is a signed int while the chip ids in PBItemChip are unsigned, so the two id
  /// kinds are typed differently.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBHero")]
  [XmlType(TypeName="PBHero")]
  [global::System.Serializable]
  public class PBHero
  {
    public PBHero() {}

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"hero_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    [XmlAttribute("hero_id")]
    public int hero_id = default(int);

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"best", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("best")]
    public bool best = default(bool);

    /// <summary>
    /// Null when the hero has no skill, and protobuf-net writes nothing for it then, so readers
    /// must check it before reaching init_item or create_item.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"skill", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    [XmlElement("skill", Order=3)]
    public PBHeroSkill skill = null;

    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"hero_icon", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("hero_icon")]
    public string hero_icon = "";
  }

  /// <summary>
  /// Collecting init_item.number chips of init_item.chip_id charges the skill, which then creates
  /// create_item.number chips of create_item.chip_id.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBHeroSkill")]
  [XmlType(TypeName="PBHeroSkill")]
  [global::System.Serializable]
  public class PBHeroSkill
  {
    public PBHeroSkill() {}

    /// <summary>
    /// Either chip may be null after reading, since both are optional with a null default.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"init_item", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    [XmlElement("init_item", Order=1)]
    public PBItemChip init_item = null;

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"create_item", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    [XmlElement("create_item", Order=2)]
    public PBItemChip create_item = null;

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"sprite", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("sprite")]
    public string sprite = "";
  }

  /// <summary>
  /// Both members default to 0 and are left out of protobuf output at that value; number is signed,
  /// unlike chip_id.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBItemChip")]
  [XmlType(TypeName="PBItemChip")]
  [global::System.Serializable]
  public class PBItemChip
  {
    public PBItemChip() {}

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"chip_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    [XmlAttribute("chip_id")]
    public uint chip_id = default(uint);

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"number", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    [XmlAttribute("number")]
    public int number = default(int);
  }

  /// <summary>
  /// hero_config: the heroes and chip ids the level editor offers.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBHeroPowerConfig")]
  [XmlType(TypeName="PBHeroPowerConfig")]
  [global::System.Serializable]
  public class PBHeroPowerConfig
  {
    public PBHeroPowerConfig() {}

    [global::ProtoBuf.ProtoMember(1, Name=@"heroes", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [XmlElement("heroes", Order=1)]
    public List<PBHero> heroes = new List<PBHero>();

    /// <summary>
    /// Repeated uint field 2, not packed, so each id travels as its own field entry; in XML each id
    /// is a separate init_chip_id element.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"init_chip_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [XmlElement("init_chip_id", Order=2)]
    public List<uint> init_chip_id = new List<uint>();

    [global::ProtoBuf.ProtoMember(3, Name=@"final_chip_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [XmlElement("final_chip_id", Order=3)]
    public List<uint> final_chip_id = new List<uint>();

    /// <summary>
    /// Unlike the three lists, this is an optional scalar, so 0 is what a config without it yields.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"level_max_heroes", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    [XmlAttribute("level_max_heroes")]
    public int level_max_heroes = default(int);
  }
}
