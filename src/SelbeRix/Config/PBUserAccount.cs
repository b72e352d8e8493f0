/*
 * Holds one user account record for protobuf-net and XmlSerializer: four strings for identities
 * and names, two unsigned 64-bit login times and a count of login days. Every field is optional,
 * so a record read from sparse input keeps empty strings and zeros for what it lacks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
  /// <summary>
  /// user_id is a string here, while PBHttpMessage carries user_id as an int, so the two cannot be
  /// exchanged without conversion.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"PBUserAccount")]
  [XmlType(TypeName="PBUserAccount")]
  [global::System.Serializable]
  public class PBUserAccount
  {
    public PBUserAccount() {}

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"user_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("user_id")]
    public string user_id = "";

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"sdk_user_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("sdk_user_id")]
    public string sdk_user_id = "";

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"user_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("user_name")]
    public string user_name = "";

    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"sdk_user_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    [XmlAttribute("sdk_user_name")]
    public string sdk_user_name = "";

    /// <summary>
    /// Stored as ulong with no unit or epoch fixed by this class; 0 is both the default and what a
    /// missing field reads as.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"firstLoginTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    [XmlAttribute("firstLoginTime")]
    public ulong firstLoginTime = default(ulong);

    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"lastLoginTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(ulong))]
    [XmlAttribute("lastLoginTime")]
    public ulong lastLoginTime = default(ulong);

    /// <summary>
    /// Unsigned, so it cannot go below 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"loginTotalDays", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    [XmlAttribute("loginTotalDays")]
    public uint loginTotalDays = default(uint);
  }
}
