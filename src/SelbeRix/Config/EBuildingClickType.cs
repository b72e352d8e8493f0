/*
 * Two building click types marked for protobuf and XML; BC_Default is 0, so unset fields read as
 * BC_Default.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = "EBuildingClickType")]
    [XmlType(TypeName = "EBuildingClickType")]
    public enum EBuildingClickType
    {
        [ProtoEnum(Name = "BC_Default", Value = 0)]
        [XmlEnum("BC_Default")]
        BC_Default = 0,

        [ProtoEnum(Name = "BC_Scalable", Value = 1)]
        [XmlEnum("BC_Scalable")]
        BC_Scalable = 1,
    }
}
