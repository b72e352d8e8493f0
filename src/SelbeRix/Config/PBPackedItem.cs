/*
 * Defines two small records shared by protobuf-net and XmlSerializer: PBPackedItem, an item type
 * with a sheet id and a count, and PBEventTrigger, an event code with a related id and an amount.
 * The two enums travel as their integer values, and every field is optional with a zero or None
 * default.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
  /// <summary>
  /// A reward: unit_num of item_type; item_sheet_id names the booster for Item_Booster.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBPackedItem")]
  [XmlType(TypeName="PBPackedItem")]
  [global::System.Serializable]
  public class PBPackedItem
  {
    public PBPackedItem() {}

    /// <summary>
    /// The enum is written as a signed varint of its value; at Item_None nothing is written, and an
    /// item read without field 1 comes back as Item_None.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"item_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(EItemType.Item_None)]
    [XmlAttribute("item_type")]
    public EItemType item_type = EItemType.Item_None;

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"item_sheet_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    [XmlAttribute("item_sheet_id")]
    public int item_sheet_id = default(int);

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"unit_num", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    [XmlAttribute("unit_num")]
    public int unit_num = default(int);
  }

  /// <summary>
  /// A task event: amount occurrences of event_code about relate_id.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBEventTrigger")]
  [XmlType(TypeName="PBEventTrigger")]
  [global::System.Serializable]
  public class PBEventTrigger
  {
    public PBEventTrigger() {}

    /// <summary>
    /// Same encoding as item_type: Event_None is the default and is left out of the output.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"event_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(ETriggerEvent.Event_None)]
    [XmlAttribute("event_code")]
    public ETriggerEvent event_code = ETriggerEvent.Event_None;

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"relate_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    [XmlAttribute("relate_id")]
    public int relate_id = default(int);

    /// <summary>
    /// Signed, so a count below 0 passes through serialization unchanged; a missing amount reads as
    /// 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"amount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    [XmlAttribute("amount")]
    public int amount = default(int);
  }
}
