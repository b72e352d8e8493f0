/*
 * Defines two values, TP_Left as 0 and TP_Right as 1. protobuf-net serializes them by number and
 * XmlSerializer by their XmlEnum name.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = @"ETutorialAvatarPos")]
    [XmlType(TypeName = "ETutorialAvatarPos")]
    public enum ETutorialAvatarPos
    {
        
        [XmlEnum("TP_Left")]
        [ProtoEnum(Name = @"TP_Left", Value = 0)]
        TP_Left = 0,
        
        [XmlEnum("TP_Right")]
        [ProtoEnum(Name = @"TP_Right", Value = 1)]
        TP_Right = 1
    }
}
