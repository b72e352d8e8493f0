/*
 * Message pairing a council operation kind with the list of council IDs it targets; it is
 * serialized by protobuf-net or by XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;
using ProtoBuf.Meta;

namespace SelbeRix.Config
{
    [global::System.Serializable, ProtoContract(Name=@"CSCouncilOperator")]
    [XmlType(TypeName = "CSCouncilOperator")]
    public class CSCouncilOperator
    {
        [ProtoMember(1, IsRequired = false, Name = @"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(E_COUNCIL_OPERATOR_TYPE.ASK)]
        [XmlAttribute("type")]
        public E_COUNCIL_OPERATOR_TYPE type;

        /// <summary>
        /// The list starts empty, so callers can add IDs without a null check; in XML each ID is
        /// written as its own councilID element.
        /// </summary>
        [ProtoMember(2, Name=@"councilID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [XmlElement("councilID", Order = 2)]
        public List<long> councilID = new List<long>();

    }
}
