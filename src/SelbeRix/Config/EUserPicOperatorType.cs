/*
 * Defines three values, 0 to 2, whose ProtoEnum and XmlEnum names match the C# names for both
 * serializers.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = @"EUserPicOperatorType")]
    [XmlType(TypeName = "EUserPicOperatorType")]
    public enum EUserPicOperatorType
    {
        
        /// <summary>
        /// UPO_None is 0, the value default(EUserPicOperatorType) returns.
        /// </summary>
        [XmlEnum("UPO_None")]
        [ProtoEnum(Name = @"UPO_None", Value = 0)]
        UPO_None = 0,
        
        [XmlEnum("UPO_Set")]
        [ProtoEnum(Name = @"UPO_Set", Value = 1)]
        UPO_Set = 1,
        
        [XmlEnum("UPO_Get")]
        [ProtoEnum(Name = @"UPO_Get", Value = 2)]
        UPO_Get = 2
    }
}
