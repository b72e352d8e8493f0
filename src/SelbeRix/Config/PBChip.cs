/*
 * Declares the chip definition records that both protobuf-net and XmlSerializer read from config
 * data. PBChip holds a chip's kind, colour, bonus and resources, and PBChipProperties holds its
 * behaviour flags. Three small records set show layer, destroy priority or collect display through
 * their place in a list. Every serialized field carries a protobuf tag and an XML attribute or
 * element name. Each field with a DefaultValue has an initializer equal to it, so a value the
 * writer skips as default reads back unchanged. Three PBChip fields are ignored by both
 * serializers and are set after loading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
  /// <summary>
  /// One chip of chips_definition. grade_resource names the resource of each grade, group_index is
  /// the cell layer the chip sits in.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBChip")]
  [XmlType(TypeName="PBChip")]
  [global::System.Serializable]
  public class PBChip
  {
    /// <summary>
    /// Both serializers build records through this parameterless constructor, so the field
    /// initializers below run before any data is applied and stand for every field the data leaves
    /// out.
    /// </summary>
    public PBChip() {}

    /// <summary>
    /// This is tag 1 on the wire. Protobuf data identifies values by tag, not by field name, so a
    /// tag must never be renumbered or reused for another field.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"chip_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    [XmlAttribute("chip_id")]
    public uint chip_id = default(uint);

    /// <summary>
    /// Written as its number under protobuf and as the XmlEnum name, such as CT_Color, in the XML
    /// attribute.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"chip_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(EChipType.CT_None)]
    [XmlAttribute("chip_type")]
    public EChipType chip_type = EChipType.CT_None;

    /// <summary>
    /// Color_None is both the initializer and the declared default, so protobuf-net skips writing
    /// it, and a reader that finds no color gets Color_None back.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"color", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(EColor.Color_None)]
    [XmlAttribute("color")]
    public EColor color = EColor.Color_None;

    /// <summary>
    /// A chip with no bonus keeps Bonus_None, under the same default-skipping rule as color.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"bonus_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(EBonusType.Bonus_None)]
    [XmlAttribute("bonus_type")]
    public EBonusType bonus_type = EBonusType.Bonus_None;

    /// <summary>
    /// An explicit 0 and an absent attribute read the same, since 0 is the default.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"group_index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    [XmlAttribute("group_index")]
    public uint group_index = default(uint);

    /// <summary>
    /// A repeated field with no default: protobuf writes one entry per string and XML one
    /// grade_resource child element per string, both in list order. The initializer makes the list
    /// empty rather than null when data has none, and readers add to it.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6, Name=@"grade_resource", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [XmlElement("grade_resource", Order=6)]
    public List<string> grade_resource = new List<string>();

    /// <summary>
    /// 0 doubles as not set: a default value is never written, so an id of 0 cannot be told from an
    /// absent one.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"collapsed_chip_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    [XmlAttribute("collapsed_chip_id")]
    public uint collapsed_chip_id = default(uint);

    /// <summary>
    /// Reads as 0 when the attribute or tag is absent, like collapsed_chip_id.
    /// </summary>
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"downgrade_chip_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    [XmlAttribute("downgrade_chip_id")]
    public uint downgrade_chip_id = default(uint);

    /// <summary>
    /// Not read from data: LevelManager fills these from the lists of PBChipDefinition.
    /// </summary>
    [XmlIgnore] public uint show_layer;
    /// <summary>
    /// Given that destroy priorities start at 1, a 0 left here marks a chip that was given none.
    /// </summary>
    [XmlIgnore] public uint destroy_priority;
    /// <summary>
    /// As a reference it is null until set after loading, so reading flags through it before then
    /// throws a NullReferenceException.
    /// </summary>
    [XmlIgnore] public PBChipProperties properties;
  }

  /// <summary>
  /// Behaviour flags of one chip id; a flag missing from data reads as false.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBChipProperties")]
  [XmlType(TypeName="PBChipProperties")]
  [global::System.Serializable]
  public class PBChipProperties
  {
    /// <summary>
    /// Fields start false, which is also the declared default, so protobuf-net never writes false
    /// flags and data needs to list only the true ones.
    /// </summary>
    public PBChipProperties() {}

    /// <summary>
    /// This is the same key as PBChip.chip_id and ties this flag set to that chip.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"chip_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    [XmlAttribute("chip_id")]
    public uint chip_id = default(uint);

    /// <summary>
    /// Carried again here under its own tag 2, so a properties record can be read on its own.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"chip_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(EChipType.CT_None)]
    [XmlAttribute("chip_type")]
    public EChipType chip_type = EChipType.CT_None;

    /// <summary>
    /// Booleans go on the wire as varint 0 or 1 and in XML as true or false.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"interactive", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("interactive")]
    public bool interactive = default(bool);

    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"block_swap", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("block_swap")]
    public bool block_swap = default(bool);

    /// <summary>
    /// XML attributes have no order, so the order of these flags in a data file does not matter;
    /// only their names do.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"auto_filling", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("auto_filling")]
    public bool auto_filling = default(bool);

    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"block_move", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("block_move")]
    public bool block_move = default(bool);

    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"falling", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("falling")]
    public bool falling = default(bool);

    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"colored", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("colored")]
    public bool colored = default(bool);

    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"block_match", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("block_match")]
    public bool block_match = default(bool);

    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"match_damage", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("match_damage")]
    public bool match_damage = default(bool);

    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"wind_damage", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("wind_damage")]
    public bool wind_damage = default(bool);

    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"explosion_damage", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("explosion_damage")]
    public bool explosion_damage = default(bool);

    /// <summary>
    /// The spelling in data lives in the Name and XmlAttribute strings. Renaming the C# field keeps
    /// data readable, but changing the XmlAttribute string does not.
    /// </summary>
    [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"hummer_damage", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("hummer_damage")]
    public bool hummer_damage = default(bool);

    /// <summary>
    /// The XML attribute must keep this exact spelling for existing data to match; protobuf data
    /// matches by tag 14 alone.
    /// </summary>
    [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"reshulffle", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("reshulffle")]
    public bool reshulffle = default(bool);

    [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"multigrades", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("multigrades")]
    public bool multigrades = default(bool);

    [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"block_damage_u", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("block_damage_u")]
    public bool block_damage_u = default(bool);

    [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"block_damage_t", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("block_damage_t")]
    public bool block_damage_t = default(bool);

    [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"block_rainbow_select", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("block_rainbow_select")]
    public bool block_rainbow_select = default(bool);

    /// <summary>
    /// The infection flags span tags 19 to 26 and are independent bools, so a chip may carry any
    /// mix of them.
    /// </summary>
    [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"block_infect", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("block_infect")]
    public bool block_infect = default(bool);

    [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"infection_src", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("infection_src")]
    public bool infection_src = default(bool);

    [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name=@"infection_carrier", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("infection_carrier")]
    public bool infection_carrier = default(bool);

    [global::ProtoBuf.ProtoMember(22, IsRequired = false, Name=@"infect_by_swap", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("infect_by_swap")]
    public bool infect_by_swap = default(bool);

    [global::ProtoBuf.ProtoMember(23, IsRequired = false, Name=@"infect_by_swapmatch", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("infect_by_swapmatch")]
    public bool infect_by_swapmatch = default(bool);

    [global::ProtoBuf.ProtoMember(24, IsRequired = false, Name=@"infect_by_explode", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("infect_by_explode")]
    public bool infect_by_explode = default(bool);

    [global::ProtoBuf.ProtoMember(25, IsRequired = false, Name=@"infect_by_automatch", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("infect_by_automatch")]
    public bool infect_by_automatch = default(bool);

    [global::ProtoBuf.ProtoMember(26, IsRequired = false, Name=@"infect_by_autofalling", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("infect_by_autofalling")]
    public bool infect_by_autofalling = default(bool);

    /// <summary>
    /// This flag at tag 27 is separate from PBEditorChip.target, which lives in its own record.
    /// </summary>
    [global::ProtoBuf.ProtoMember(27, IsRequired = false, Name=@"target", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("target")]
    public bool target = default(bool);

    /// <summary>
    /// Tags 1 to 28 are all in use without gaps, so a new flag takes tag 29.
    /// </summary>
    [global::ProtoBuf.ProtoMember(28, IsRequired = false, Name=@"ending_destroy", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("ending_destroy")]
    public bool ending_destroy = default(bool);
  }

  /// <summary>
  /// Position in show_layers gives the display layer: earlier entries are drawn higher.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBChipShowLayer")]
  [XmlType(TypeName="PBChipShowLayer")]
  [global::System.Serializable]
  public class PBChipShowLayer
  {
    /// <summary>
    /// Only a chip_id is stored and the layer comes from where the record sits, so reordering the
    /// list in data changes layers.
    /// </summary>
    public PBChipShowLayer() {}

    /// <summary>
    /// With 0 as the default, an entry that lacks chip_id names chip 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"chip_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    [XmlAttribute("chip_id")]
    public uint chip_id = default(uint);
  }

  /// <summary>
  /// Position in destroy_prioritys gives the priority, starting at 1.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBChipDestroyPriority")]
  [XmlType(TypeName="PBChipDestroyPriority")]
  [global::System.Serializable]
  public class PBChipDestroyPriority
  {
    /// <summary>
    /// Inserting an entry shifts the priority of every later one by 1: the third entry, priority 3,
    /// becomes 4.
    /// </summary>
    public PBChipDestroyPriority() {}

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"chip_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    [XmlAttribute("chip_id")]
    public uint chip_id = default(uint);
  }

  /// <summary>
  /// How a collected goal chip is shown; anim_frame is the length of its animation in frames.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBChipCollect")]
  [XmlType(TypeName="PBChipCollect")]
  [global::System.Serializable]
  public class PBChipCollect
  {
    public PBChipCollect() {}

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"chip_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    [XmlAttribute("chip_id")]
    public uint chip_id = default(uint);

    /// <summary>
    /// Collect_Fly is both the initializer and the default, so it is never written, and an entry
    /// without collect_type displays as Collect_Fly.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"collect_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(ECollectDisplayType.Collect_Fly)]
    [XmlAttribute("collect_type")]
    public ECollectDisplayType collect_type = ECollectDisplayType.Collect_Fly;

    /// <summary>
    /// Counted in frames, not seconds; an entry without anim_frame reads as 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"anim_frame", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    [XmlAttribute("anim_frame")]
    public uint anim_frame = default(uint);
  }
}
