/*
 * Defines three values for protobuf-net and XmlSerializer, with FAILED at 0 and the two success
 * values at 1 and 2.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = @"E_LOGIN_RESPONSE")]
    [XmlType(TypeName = "E_LOGIN_RESPONSE")]
    public enum E_LOGIN_RESPONSE
    {
        
        /// <summary>
        /// FAILED is 0, the value default(E_LOGIN_RESPONSE) gives.
        /// </summary>
        [XmlEnum("FAILED")]
        [ProtoEnum(Name = @"FAILED", Value = 0)]
        FAILED = 0,
        
        [XmlEnum("SUCCESSED_NEW")]
        [ProtoEnum(Name = @"SUCCESSED_NEW", Value = 1)]
        SUCCESSED_NEW = 1,
        
        [XmlEnum("SUCCESSED_EXIST")]
        [ProtoEnum(Name = @"SUCCESSED_EXIST", Value = 2)]
        SUCCESSED_EXIST = 2
    }
}
