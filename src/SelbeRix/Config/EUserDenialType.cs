/*
 * Defines three values, 0 to 2, with the same names for protobuf-net and XmlSerializer.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = @"EUserDenialType")]
    [XmlType(TypeName = "EUserDenialType")]
    public enum EUserDenialType
    {
        
        /// <summary>
        /// UDT_None is 0, and so is default(EUserDenialType), so an unset field reads as UDT_None.
        /// </summary>
        [XmlEnum("UDT_None")]
        [ProtoEnum(Name = @"UDT_None", Value = 0)]
        UDT_None = 0,
        
        [XmlEnum("UDT_Common")]
        [ProtoEnum(Name = @"UDT_Common", Value = 1)]
        UDT_Common = 1,
        
        [XmlEnum("UDT_Locked")]
        [ProtoEnum(Name = @"UDT_Locked", Value = 2)]
        UDT_Locked = 2
    }
}
