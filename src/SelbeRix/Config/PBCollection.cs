/*
 * Holds three unsigned counts, chip_id, number and weight, and PBLevelGoal.collections keeps a
 * list of these. Each is written as a varint and omitted when 0.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
	[global::System.Serializable]
	[global::ProtoBuf.ProtoContract(Name="PBCollection")]
	[System.Xml.Serialization.XmlType(TypeName="PBCollection")]
	public class PBCollection
	{
		
		public PBCollection() {}
		
		/// <summary>
		/// A chip_id of 0 cannot be told apart from an unset one on the wire, since both are left
		/// out and read back as 0.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="chip_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		[System.Xml.Serialization.XmlAttribute("chip_id")]
		public uint chip_id = default(uint);
  
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="number", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		[System.Xml.Serialization.XmlAttribute("number")]
		public uint number = default(uint);
  
		/// <summary>
		/// Being uint, weight cannot be negative. Values up to uint.MaxValue encode in at most five
		/// varint bytes.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="weight", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		[System.Xml.Serialization.XmlAttribute("weight")]
		public uint weight = default(uint);
	}
	
}
