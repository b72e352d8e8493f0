/*
 * Wraps one message as protobuf fields 1 to 5: three int header values, a raw byte body and a
 * return code. The body is opaque bytes to this class, which neither parses nor checks it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
  /// <summary>
  /// Envelope of a level-editor server message: body holds the serialized request or reply, and a
  /// ret_code other than 0 is a failure.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBHttpMessage")]
  [XmlType(TypeName="PBHttpMessage")]
  [global::System.Serializable]
  public class PBHttpMessage
  {
    public PBHttpMessage() {}

    /// <summary>
    /// msg_id, session_id and user_id are signed varints that read as 0 when absent, so a 0 cannot
    /// be told apart from a missing value.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"msg_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    [XmlAttribute("msg_id")]
    public int msg_id = default(int);

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"session_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    [XmlAttribute("session_id")]
    public int session_id = default(int);

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"user_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    [XmlAttribute("user_id")]
    public int user_id = default(int);

    /// <summary>
    /// Null by default, and protobuf-net writes no field 4 then; XmlSerializer puts a byte array
    /// into the attribute as base64 text.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"body", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    [XmlAttribute("body")]
    public byte[] body = null;

    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"ret_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    [XmlAttribute("ret_code")]
    public int ret_code = default(int);
  }
}
