/*
 * Declares the records of editor_config, read by protobuf-net and XmlSerializer: a list of
 * PBEditorChip entries and a list of PBLevelBackground names. Each list field becomes repeated
 * child elements in XML and a repeated tag in protobuf. Both lists start empty, so a file without
 * entries yields empty lists rather than null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
  /// <summary>
  /// editor_config: the level editor's chip palette and backgrounds.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBEditorConfig")]
  [XmlType(TypeName="PBEditorConfig")]
  [global::System.Serializable]
  public class PBEditorConfig
  {
    public PBEditorConfig() {}

    /// <summary>
    /// chips and backgrounds carry Order 1 and 2, so XmlSerializer writes all chips elements before
    /// any backgrounds element.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name=@"chips", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [XmlElement("chips", Order=1)]
    public List<PBEditorChip> chips = new List<PBEditorChip>();

    [global::ProtoBuf.ProtoMember(2, Name=@"backgrounds", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [XmlElement("backgrounds", Order=2)]
    public List<PBLevelBackground> backgrounds = new List<PBLevelBackground>();
  }

  /// <summary>
  /// Editor entry of a chip. target marks chips counted as goals; a collapsed_chip_id above 0 counts
  /// the chip as that id.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBEditorChip")]
  [XmlType(TypeName="PBEditorChip")]
  [global::System.Serializable]
  public class PBEditorChip
  {
    public PBEditorChip() {}

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"chip_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    [XmlAttribute("chip_id")]
    public uint chip_id = default(uint);

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"chip_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(EChipType.CT_None)]
    [XmlAttribute("chip_type")]
    public EChipType chip_type = EChipType.CT_None;

    /// <summary>
    /// The string fields start as empty text rather than null, so icon, tip_info and sub_ui are
    /// non-null when data omits them.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"icon", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("icon")]
    public string icon = "";

    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"tip_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("tip_info")]
    public string tip_info = "";

    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"sub_ui", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("sub_ui")]
    public string sub_ui = "";

    /// <summary>
    /// Signed here, while PBChip.show_layer is uint, so moving a value between them needs a cast.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"show_layer", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    [XmlAttribute("show_layer")]
    public int show_layer = default(int);

    /// <summary>
    /// The bool flags at tags 7 to 11 default to false, so only the true ones appear in written
    /// data.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"birthable", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("birthable")]
    public bool birthable = default(bool);

    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"targetable", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("targetable")]
    public bool targetable = default(bool);

    /// <summary>
    /// target and targetable are separate tags, 9 and 8, so data can set either one without the
    /// other.
    /// </summary>
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"target", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("target")]
    public bool target = default(bool);

    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"copyable", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("copyable")]
    public bool copyable = default(bool);

    /// <summary>
    /// The attribute keeps the spelling visable. XmlSerializer ignores an attribute written with
    /// another spelling, so the flag then reads false.
    /// </summary>
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"visable", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    [XmlAttribute("visable")]
    public bool visable = default(bool);

    /// <summary>
    /// Example: a chip with collapsed_chip_id 12 is counted as chip 12, while at 0, the default, it
    /// counts as its own chip_id.
    /// </summary>
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"collapsed_chip_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    [XmlAttribute("collapsed_chip_id")]
    public uint collapsed_chip_id = default(uint);
  }

  /// <summary>
  /// A background entry is only its name, written as the name XML attribute and protobuf tag 1.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBLevelBackground")]
  [XmlType(TypeName="PBLevelBackground")]
  [global::System.Serializable]
  public class PBLevelBackground
  {
    public PBLevelBackground() {}

    /// <summary>
    /// protobuf-net leaves an empty name out of the stream, since it equals the default.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("name")]
    public string name = "";
  }
}
