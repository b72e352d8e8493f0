/*
 * Defines four values, 0 to 3, whose ProtoEnum and XmlEnum names copy the member names exactly. If
 * a member is renamed, keep these attribute strings unchanged, or existing XML will no longer read
 * back.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = @"E_BIND_ACCOUNT_TYPE")]
    [XmlType(TypeName = "E_BIND_ACCOUNT_TYPE")]
    public enum E_BIND_ACCOUNT_TYPE
    {
        
        [XmlEnum("ASK_BIND")]
        [ProtoEnum(Name = @"ASK_BIND", Value = 0)]
        ASK_BIND = 0,
        
        [XmlEnum("COMFIRE_DEL")]
        [ProtoEnum(Name = @"COMFIRE_DEL", Value = 1)]
        COMFIRE_DEL = 1,
        
        [XmlEnum("REQUIRED_COMFIRE_ASK")]
        [ProtoEnum(Name = @"REQUIRED_COMFIRE_ASK", Value = 2)]
        REQUIRED_COMFIRE_ASK = 2,
        
        [XmlEnum("SUCESSED")]
        [ProtoEnum(Name = @"SUCESSED", Value = 3)]
        SUCESSED = 3
    }
}
