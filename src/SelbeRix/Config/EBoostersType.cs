/*
 * Booster kinds for protobuf and XML; each contract name matches its member exactly, including
 * mixed casing such as Destroy_Element, because XmlSerializer matches enum text case-sensitively.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = "EBoostersType")]
    [XmlType(TypeName = "EBoostersType")]
    public enum EBoostersType
    {
        /// <summary>
        /// None at 0 is the value of any unset booster field.
        /// </summary>
        [ProtoEnum(Name = "None", Value = 0)]
        [XmlEnum("None")]
        None = 0,

        [ProtoEnum(Name = "Bonus", Value = 1)]
        [XmlEnum("Bonus")]
        Bonus = 1,

        [ProtoEnum(Name = "AddStep", Value = 2)]
        [XmlEnum("AddStep")]
        AddStep = 2,

        [ProtoEnum(Name = "Destroy_Element", Value = 3)]
        [XmlEnum("Destroy_Element")]
        Destroy_Element = 3,

        /// <summary>
        /// The contract names keep their lowercase words, so XML input must spell them the same
        /// way.
        /// </summary>
        [ProtoEnum(Name = "Enhance_bonus_effect", Value = 4)]
        [XmlEnum("Enhance_bonus_effect")]
        Enhance_bonus_effect = 4,

        [ProtoEnum(Name = "Shuffle", Value = 5)]
        [XmlEnum("Shuffle")]
        Shuffle = 5,

        [ProtoEnum(Name = "Swap", Value = 6)]
        [XmlEnum("Swap")]
        Swap = 6,

        [ProtoEnum(Name = "Create_bonus_effect", Value = 7)]
        [XmlEnum("Create_bonus_effect")]
        Create_bonus_effect = 7,
    }
}
