using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
  /// <summary>
  /// Error of a login/logic server reply (PBMsgResponse.error); ERROR_OK is 0, so an unset error is success.
  /// </summary>
  [ProtoContract(Name="EErrorCode")]
  [XmlType(TypeName = "EErrorCode")]
  public enum EErrorCode
  {
    [ProtoEnum(Name = "ERROR_OK", Value = 0)]
    [XmlEnum("ERROR_OK")]
    ERROR_OK = 0,
    /// <summary>
    /// The numbers are what replies carry; renaming a member is harmless only while its Value and
    /// XmlEnum name stay.
    /// </summary>
    [ProtoEnum(Name = "ERROR_CONNECT_FAILED", Value = 1)]
    [XmlEnum("ERROR_CONNECT_FAILED")]
    ERROR_CONNECT_FAILED = 1,
    [ProtoEnum(Name = "ERROR_OPCODE", Value = 2)]
    [XmlEnum("ERROR_OPCODE")]
    ERROR_OPCODE = 2,
    [ProtoEnum(Name = "ERROR_VERIFY", Value = 3)]
    [XmlEnum("ERROR_VERIFY")]
    ERROR_VERIFY = 3,
    [ProtoEnum(Name = "ERROR_DB_STOP", Value = 4)]
    [XmlEnum("ERROR_DB_STOP")]
    ERROR_DB_STOP = 4,
    [ProtoEnum(Name = "ERROR_ANOTHER_DEVICE", Value = 5)]
    [XmlEnum("ERROR_ANOTHER_DEVICE")]
    ERROR_ANOTHER_DEVICE = 5,
  }
}
