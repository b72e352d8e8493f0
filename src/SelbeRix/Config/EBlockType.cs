/*
 * Block kinds serializable by both protobuf-net and XmlSerializer; protobuf stores each ProtoEnum
 * Value and XML stores each XmlEnum name, so changing either one breaks data that was saved
 * earlier.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = "EBlockType")]
    [XmlType(TypeName = "EBlockType")]
    public enum EBlockType
    {
        /// <summary>
        /// BT_None is 0, the value an unset field holds.
        /// </summary>
        [ProtoEnum(Name = "BT_None", Value = 0)]
        [XmlEnum("BT_None")]
        BT_None = 0,

        [ProtoEnum(Name = "BT_Block", Value = 1)]
        [XmlEnum("BT_Block")]
        BT_Block = 1,

        [ProtoEnum(Name = "BT_Branch", Value = 2)]
        [XmlEnum("BT_Branch")]
        BT_Branch = 2,

        [ProtoEnum(Name = "BT_Weed", Value = 3)]
        [XmlEnum("BT_Weed")]
        BT_Weed = 3,

        [ProtoEnum(Name = "BT_BrushWood", Value = 4)]
        [XmlEnum("BT_BrushWood")]
        BT_BrushWood = 4,

        [ProtoEnum(Name = "BT_Carton", Value = 5)]
        [XmlEnum("BT_Carton")]
        BT_Carton = 5,
    }
}
