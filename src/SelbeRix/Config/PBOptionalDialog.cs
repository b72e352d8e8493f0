/*
 * Models a choice list: a PBOptionalDialog names a dialog by dialog_id and holds PBDialogOption
 * entries, each carrying only its text. Both classes serialize with protobuf-net and
 * XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
  /// <summary>
  /// A choice offered in a conversation.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBOptionalDialog")]
  [XmlType(TypeName="PBOptionalDialog")]
  [global::System.Serializable]
  public class PBOptionalDialog
  {
    public PBOptionalDialog() {}

    /// <summary>
    /// Reads as 0 when the field is missing.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"dialog_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    [XmlAttribute("dialog_id")]
    public int dialog_id = default(int);

    /// <summary>
    /// Repeated field 2, kept in the order read, so option order follows the source; each option
    /// becomes an options element in XML.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"options", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [XmlElement("options", Order=2)]
    public List<PBDialogOption> options = new List<PBDialogOption>();
  }

  [global::ProtoBuf.ProtoContract(Name=@"PBDialogOption")]
  [XmlType(TypeName="PBDialogOption")]
  [global::System.Serializable]
  public class PBDialogOption
  {
    public PBDialogOption() {}

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"option_words", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("option_words")]
    public string option_words = "";
  }
}
