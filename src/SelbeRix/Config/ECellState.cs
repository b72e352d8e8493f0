/*
 * Cell states numbered 0 to 4 for protobuf and XML serialization; protobuf keeps each Value and
 * XML keeps each XmlEnum name, so both must stay fixed, and Cell_None is the zero default.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = "ECellState")]
    [XmlType(TypeName = "ECellState")]
    public enum ECellState
    {
        [ProtoEnum(Name = "Cell_None", Value = 0)]
        [XmlEnum("Cell_None")]
        Cell_None = 0,

        [ProtoEnum(Name = "Cell_Blocked", Value = 1)]
        [XmlEnum("Cell_Blocked")]
        Cell_Blocked = 1,

        [ProtoEnum(Name = "Cell_FallStart", Value = 2)]
        [XmlEnum("Cell_FallStart")]
        Cell_FallStart = 2,

        [ProtoEnum(Name = "Cell_FallMove", Value = 3)]
        [XmlEnum("Cell_FallMove")]
        Cell_FallMove = 3,

        [ProtoEnum(Name = "Cell_StableFilled", Value = 4)]
        [XmlEnum("Cell_StableFilled")]
        Cell_StableFilled = 4,
    }
}
