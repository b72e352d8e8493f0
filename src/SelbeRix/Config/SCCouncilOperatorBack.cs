/*
 * Reply message wrapping one CouncilEnergyApplyData record under tag 1.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;
using ProtoBuf.Meta;

namespace SelbeRix.Config
{
    [global::System.Serializable, ProtoContract(Name=@"SCCouncilOperatorBack")]
    [XmlType(TypeName = "SCCouncilOperatorBack")]
    public class SCCouncilOperatorBack
    {
        /// <summary>
        /// Stays null when the reply has no such field, so readers must check for null before using
        /// it.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name=@"councilEnergyApplyData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        [XmlElement("councilEnergyApplyData", Order = 1)]
        public CouncilEnergyApplyData councilEnergyApplyData = null;
    }
}
