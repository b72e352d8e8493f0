/*
 * Two character states for protobuf and XML; CS_Busy, not CS_Free, is 0, so it is the default.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = "ECharacterState")]
    [XmlType(TypeName = "ECharacterState")]
    public enum ECharacterState
    {
        [ProtoEnum(Name = "CS_Busy", Value = 0)]
        [XmlEnum("CS_Busy")]
        CS_Busy = 0,

        [ProtoEnum(Name = "CS_Free", Value = 1)]
        [XmlEnum("CS_Free")]
        CS_Free = 1,
    }
}
