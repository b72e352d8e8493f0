/*
 * Bonus kinds whose protobuf and XML contract names match the member names; protobuf stores each
 * Value and XML stores each XmlEnum name, so editing either one breaks data that was already
 * serialized.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = "EBonusType")]
    [XmlType(TypeName = "EBonusType")]
    public enum EBonusType
    {
        /// <summary>
        /// Bonus_None at 0 is what an unset field holds.
        /// </summary>
        [ProtoEnum(Name = "Bonus_None", Value = 0)]
        [XmlEnum("Bonus_None")]
        Bonus_None = 0,

        [ProtoEnum(Name = "Bonus_Kite", Value = 1)]
        [XmlEnum("Bonus_Kite")]
        Bonus_Kite = 1,

        [ProtoEnum(Name = "Bonus_Bomb", Value = 2)]
        [XmlEnum("Bonus_Bomb")]
        Bonus_Bomb = 2,

        [ProtoEnum(Name = "Bonus_VRocket", Value = 3)]
        [XmlEnum("Bonus_VRocket")]
        Bonus_VRocket = 3,

        [ProtoEnum(Name = "Bonus_HRocket", Value = 4)]
        [XmlEnum("Bonus_HRocket")]
        Bonus_HRocket = 4,

        [ProtoEnum(Name = "Bonus_Rainbow", Value = 5)]
        [XmlEnum("Bonus_Rainbow")]
        Bonus_Rainbow = 5,

        /// <summary>
        /// Value 6 is a member of its own, not a flag combination of 3 and 4; 3 | 4 would give 7.
        /// </summary>
        [ProtoEnum(Name = "Bonus_HRocket_Or_VRocket", Value = 6)]
        [XmlEnum("Bonus_HRocket_Or_VRocket")]
        Bonus_HRocket_Or_VRocket = 6,
    }
}
