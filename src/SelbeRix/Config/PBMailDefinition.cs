/*
 * Declares the protobuf and XML contracts for mail: a mail record, the rewards granted on receipt,
 * an operation request and its response, and a table of mail icons. A request names an operation
 * type and a list of mail IDs. The response carries a result code, a list of IDs, full PBMailData
 * records and an optional PBReceiveData. PBMailItem is shared by the mail record and the received
 * rewards, so both serialize items the same way. Every class exposes a public parameterless
 * constructor, which XmlSerializer needs to create instances.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;
namespace SelbeRix.Config
{
  /// <summary>
  /// Scalar fields become XML attributes and the two item lists become repeated elements. For
  /// protobuf-net, a scalar equal to its DefaultValue is omitted when writing, so a reader that
  /// lacks that field keeps the initializer value.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBMailData")]
  [XmlType(TypeName="PBMailData")]
  [global::System.Serializable]
  public class PBMailData
  {
    public PBMailData() {}
    
    /// <summary>
    /// Empty string is both the initializer and the declared default, so a mail with no ID is
    /// written without this field and reads back as empty rather than null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"mail_ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("mail_ID")]
    public string mail_ID = "";

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(EMailType.MT_None)]
    [XmlAttribute("type")]
    public EMailType type;

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"user_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("user_id")]
    public string user_id = "";

    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"user_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("user_name")]
    public string user_name = "";

    /// <summary>
    /// Defaults to 1 rather than 0, both in the initializer and in DefaultValue, so a head ID of 1
    /// is not written and a missing field reads back as 1. ZigZag encoding keeps small negative
    /// values short; for instance, -1 encodes as 1 and takes one byte.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"head_id", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue((int)1)]
    [XmlAttribute("head_id")]
    public int head_id = (int)1;

    /// <summary>
    /// Stored as an unsigned 32-bit value written as a plain varint, so this field cannot hold
    /// negative values.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"send_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue((long)0)]
    [XmlAttribute("send_time")]
    public uint send_time = (uint)0;

    /// <summary>
    /// ZigZag here, as for level and head_id, so a negative value costs a few bytes instead of the
    /// ten it would take under two's complement.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"unlocal_level", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    [XmlAttribute("unlocal_level")]
    public int unlocal_level = default(int);

    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"content", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("content")]
    public string content = "";

    /// <summary>
    /// Both item lists start empty and take XML element order 9 and 10. activity_item uses the same
    /// PBMailItem type as item but a separate tag, so the two groups stay apart on the wire.
    /// </summary>
    [global::ProtoBuf.ProtoMember(9, Name=@"item", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [XmlElement("item", Order=9)]
    public global::System.Collections.Generic.List<PBMailItem> item = new global::System.Collections.Generic.List<PBMailItem>();
  
    [global::ProtoBuf.ProtoMember(10, Name=@"activity_item", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [XmlElement("activity_item", Order=10)]
    public global::System.Collections.Generic.List<PBMailItem> activity_item = new global::System.Collections.Generic.List<PBMailItem>();
  
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"level", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    [XmlAttribute("level")]
    public int level = default(int);

    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"item_str", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("item_str")]
    public string item_str = "";

    [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"title", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("title")]
    public string title = "";

    /// <summary>
    /// create_time, end_time, start_num and end_num follow send_time: unsigned 32-bit fields that
    /// are left out of the stream while zero.
    /// </summary>
    [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"create_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue((long)0)]
    [XmlAttribute("create_time")]
    public uint create_time = (uint)0;

    [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"end_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue((long)0)]
    [XmlAttribute("end_time")]
    public uint end_time = (uint)0;

    [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"start_num", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue((long)0)]
    [XmlAttribute("start_num")]
    public uint start_num = (uint)0;

    [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"end_num", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue((long)0)]
    [XmlAttribute("end_num")]
    public uint end_num = (uint)0;

    [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"stat", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(EMailStatType.MST_None)]
    [XmlAttribute("stat")]
    public EMailStatType stat;

    [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"short_des", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("short_des")]
    public string short_des = "";

    [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"button", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("button")]
    public string button = "";

    [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name=@"sys_pic_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("sys_pic_name")]
    public string sys_pic_name = "";
  }

  /// <summary>
  /// Holds what receiving mail adds: an integer heart count and a list of items. It is referenced
  /// from PBMailOperatorResponse.receive_data.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBReceiveData")]
  [XmlType(TypeName="PBReceiveData")]
  [global::System.Serializable]
  public class PBReceiveData
  {
    public PBReceiveData() {}
    
    /// <summary>
    /// A zero heart count is not written, and negative values encode as ten-byte varints under
    /// TwosComplement.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"add_heart", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    [XmlAttribute("add_heart")]
    public int add_heart = default(int);

    [global::ProtoBuf.ProtoMember(2, Name=@"add_item", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [XmlElement("add_item", Order=2)]
    public global::System.Collections.Generic.List<PBMailItem> add_item = new global::System.Collections.Generic.List<PBMailItem>();
  
  }
  
  /// <summary>
  /// Carries the operation type plus the IDs it applies to. mail_ID is a repeated string, so one
  /// request can target several mails, and an empty list is written as no field at all.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBMailOperatorRequest")]
  [XmlType(TypeName="PBMailOperatorRequest")]
  [global::System.Serializable]
  public class PBMailOperatorRequest
  {
    public PBMailOperatorRequest() {}
    
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(EMailOperatorType.MOT_None)]
    [XmlAttribute("type")]
    public EMailOperatorType type;

    [global::ProtoBuf.ProtoMember(2, Name=@"mail_ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [XmlElement("mail_ID", Order=2)]
    public global::System.Collections.Generic.List<string> mail_ID = new global::System.Collections.Generic.List<string>();
  
  }

  [global::ProtoBuf.ProtoContract(Name=@"PBMailOperatorResponse")]
  [XmlType(TypeName="PBMailOperatorResponse")]
  [global::System.Serializable]
  public class PBMailOperatorResponse
  {
    public PBMailOperatorResponse() {}
    
    /// <summary>
    /// Result code for the request. The response also carries the same operation enum as the
    /// request, at tag 5 here instead of tag 1.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(EMailGetBackType.MGB_None)]
    [XmlAttribute("result")]
    public EMailGetBackType result;

    [global::ProtoBuf.ProtoMember(2, Name=@"mail_ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [XmlElement("mail_ID", Order=2)]
    public global::System.Collections.Generic.List<string> mail_ID = new global::System.Collections.Generic.List<string>();
  
    [global::ProtoBuf.ProtoMember(3, Name=@"mail_data", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [XmlElement("mail_data", Order=3)]
    public global::System.Collections.Generic.List<PBMailData> mail_data = new global::System.Collections.Generic.List<PBMailData>();
  
    /// <summary>
    /// A nested message that stays null unless set. When it is null, protobuf-net writes nothing
    /// for tag 4, so code reading a response must check for null before using it.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"receive_data", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    [XmlElement("receive_data", Order=4)]
    public PBReceiveData receive_data = null;

    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(EMailOperatorType.MOT_None)]
    [XmlAttribute("type")]
    public EMailOperatorType type;
  }

  /// <summary>
  /// A config document holding the icon table as one repeated field.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBMailConfig")]
  [XmlType(TypeName="PBMailConfig")]
  [global::System.Serializable]
  public class PBMailConfig
  {
    public PBMailConfig() {}

    [global::ProtoBuf.ProtoMember(1, Name=@"mailIcons", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [XmlElement("mailIcons", Order=1)]
    public global::System.Collections.Generic.List<PBMailIcon> mailIcons = new global::System.Collections.Generic.List<PBMailIcon>();
  
  }

  [global::ProtoBuf.ProtoContract(Name=@"PBMailIcon")]
  [XmlType(TypeName="PBMailIcon")]
  [global::System.Serializable]
  public class PBMailIcon
  {
    public PBMailIcon() {}

    /// <summary>
    /// Each icon pairs an id string with a path string and a width and height.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("id")]
    public string id = "";

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"path", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("path")]
    public string path = "";

    /// <summary>
    /// FixedSize floats take four bytes each on the wire, which is how protobuf always writes a
    /// float. A zero width or height is omitted.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"width", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(float))]
    [XmlAttribute("width")]
    public float width = default(float);

    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"height", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(float))]
    [XmlAttribute("height")]
    public float height = default(float);
  }
  
}
