/*
 * Defines five values, 0 to 4. protobuf-net serializes them as the ProtoEnum number and
 * XmlSerializer as the XmlEnum string.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [ProtoContract(Name = @"E_COUNCIL_OPERATOR_TYPE")]
    [XmlType(TypeName = "E_COUNCIL_OPERATOR_TYPE")]
    public enum E_COUNCIL_OPERATOR_TYPE
    {
        
        /// <summary>
        /// ASK is 0, which is also default(E_COUNCIL_OPERATOR_TYPE), so an unset field cannot be
        /// told apart from ASK.
        /// </summary>
        [XmlEnum("ASK")]
        [ProtoEnum(Name = @"ASK", Value = 0)]
        ASK = 0,
        
        [XmlEnum("APPLY")]
        [ProtoEnum(Name = @"APPLY", Value = 1)]
        APPLY = 1,
        
        [XmlEnum("ENERGY_APPLY")]
        [ProtoEnum(Name = @"ENERGY_APPLY", Value = 2)]
        ENERGY_APPLY = 2,
        
        [XmlEnum("CREATE")]
        [ProtoEnum(Name = @"CREATE", Value = 3)]
        CREATE = 3,
        
        [XmlEnum("ENERGY_APPLY_LIST")]
        [ProtoEnum(Name = @"ENERGY_APPLY_LIST", Value = 4)]
        ENERGY_APPLY_LIST = 4
    }
}
