/*
 * Defines SIGN as 0 and REPAIR as 1, with matching ProtoEnum and XmlEnum names for both
 * serializers.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = @"E_SIGN_TYPE")]
    [XmlType(TypeName = "E_SIGN_TYPE")]
    public enum E_SIGN_TYPE
    {
        
        [XmlEnum("SIGN")]
        [ProtoEnum(Name = @"SIGN", Value = 0)]
        SIGN = 0,

        [XmlEnum("REPAIR")]
        [ProtoEnum(Name = @"REPAIR", Value = 1)]
        REPAIR = 1
    }
}
