/*
 * Defines seven values, 0 to 6, whose names and numbers protobuf-net and XmlSerializer carry
 * through ProtoEnum and XmlEnum. The numbers run without gaps, so a value is named exactly when it
 * lies in 0 to 6.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = @"E_NET_CLIENT_TYPE")]
    [XmlType(TypeName = "E_NET_CLIENT_TYPE")]
    public enum E_NET_CLIENT_TYPE
    {
        
        /// <summary>
        /// GS is 0, which is what default(E_NET_CLIENT_TYPE) gives.
        /// </summary>
        [XmlEnum("GS")]
        [ProtoEnum(Name = @"GS", Value = 0)]
        GS = 0,
        
        [XmlEnum("HTTPAGENT")]
        [ProtoEnum(Name = @"HTTPAGENT", Value = 1)]
        HTTPAGENT = 1,
        
        [XmlEnum("GIFTAGENT")]
        [ProtoEnum(Name = @"GIFTAGENT", Value = 2)]
        GIFTAGENT = 2,
        
        [XmlEnum("PUSHAGENT")]
        [ProtoEnum(Name = @"PUSHAGENT", Value = 3)]
        PUSHAGENT = 3,
        
        [XmlEnum("MAILAGENT")]
        [ProtoEnum(Name = @"MAILAGENT", Value = 4)]
        MAILAGENT = 4,
        
        [XmlEnum("GMAGENT")]
        [ProtoEnum(Name = @"GMAGENT", Value = 5)]
        GMAGENT = 5,
        
        [XmlEnum("COUNCILAGENT")]
        [ProtoEnum(Name = @"COUNCILAGENT", Value = 6)]
        COUNCILAGENT = 6
    }
}
