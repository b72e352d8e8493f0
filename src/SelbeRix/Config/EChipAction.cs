/*
 * Chip actions numbered 0 to 2, marked for protobuf and XML serialization; Chip_None at 0 is the
 * default when nothing is set.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = "EChipAction")]
    [XmlType(TypeName = "EChipAction")]
    public enum EChipAction
    {
        [ProtoEnum(Name = "Chip_None", Value = 0)]
        [XmlEnum("Chip_None")]
        Chip_None = 0,

        [ProtoEnum(Name = "Chip_Moved", Value = 1)]
        [XmlEnum("Chip_Moved")]
        Chip_Moved = 1,

        [ProtoEnum(Name = "Chip_Clicked", Value = 2)]
        [XmlEnum("Chip_Clicked")]
        Chip_Clicked = 2,
    }
}
