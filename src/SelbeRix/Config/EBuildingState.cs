/*
 * Building states numbered 0 to 2, marked for protobuf and XML serialization; BS_New is 0, the
 * value that any unset field or fresh struct holds.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = "EBuildingState")]
    [XmlType(TypeName = "EBuildingState")]
    public enum EBuildingState
    {
        [ProtoEnum(Name = "BS_New", Value = 0)]
        [XmlEnum("BS_New")]
        BS_New = 0,

        [ProtoEnum(Name = "BS_Building", Value = 1)]
        [XmlEnum("BS_Building")]
        BS_Building = 1,

        [ProtoEnum(Name = "BS_Done", Value = 2)]
        [XmlEnum("BS_Done")]
        BS_Done = 2,
    }
}
