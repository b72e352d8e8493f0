/*
 * Defines NORMAL, GUEST and GM as 0, 1 and 2 for protobuf-net and XmlSerializer; NORMAL is also
 * default(E_USER_TYPE).
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = @"E_USER_TYPE")]
    [XmlType(TypeName = "E_USER_TYPE")]
    public enum E_USER_TYPE
    {
        
        [XmlEnum("NORMAL")]
        [ProtoEnum(Name = @"NORMAL", Value = 0)]
        NORMAL = 0,
        
        [XmlEnum("GUEST")]
        [ProtoEnum(Name = @"GUEST", Value = 1)]
        GUEST = 1,
        
        [XmlEnum("GM")]
        [ProtoEnum(Name = @"GM", Value = 2)]
        GM = 2
    }
}
