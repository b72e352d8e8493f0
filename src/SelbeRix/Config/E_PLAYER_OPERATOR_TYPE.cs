/*
 * Defines two values, CLEARRECORD as 0 and ADDMAIL as 1, written by number in protobuf-net and by
 * XmlEnum name in XmlSerializer.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = @"E_PLAYER_OPERATOR_TYPE")]
    [XmlType(TypeName = "E_PLAYER_OPERATOR_TYPE")]
    public enum E_PLAYER_OPERATOR_TYPE
    {
        
        [XmlEnum("CLEARRECORD")]
        [ProtoEnum(Name = @"CLEARRECORD", Value = 0)]
        CLEARRECORD = 0,
        
        [XmlEnum("ADDMAIL")]
        [ProtoEnum(Name = @"ADDMAIL", Value = 1)]
        ADDMAIL = 1
    }
}
