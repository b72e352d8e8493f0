/*
 * Sets a level's limits and targets: seconds and steps as unsigned counts, a list of PBCollection
 * items and a list of star score values. Both limits are omitted when 0, so a stored 0 and an
 * unset limit read back the same.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
	[global::System.Serializable]
	[global::ProtoBuf.ProtoContract(Name="PBLevelGoal")]
	[System.Xml.Serialization.XmlType(TypeName="PBLevelGoal")]
	public class PBLevelGoal
	{
        
		public PBLevelGoal() {}
		
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="limit_seconds", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		[System.Xml.Serialization.XmlAttribute("limit_seconds")]
		public uint limit_seconds = default(uint);
  
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="limit_steps", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		[System.Xml.Serialization.XmlAttribute("limit_steps")]
		public uint limit_steps = default(uint);
  
		/// <summary>
		/// Each PBCollection is embedded as a tag-3 item in list order.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, Name="collections", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlElement("collections", Order = 3)]
		public List<PBCollection> collections = new List<PBCollection>();
  
		/// <summary>
		/// Repeated uint varints, written unpacked since IsPacked is not set, so each value is its
		/// own tag-4 item. Order survives a round trip: 1000, 2000, 3000 read back in that order.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4, Name="star_scores", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[System.Xml.Serialization.XmlElement("star_scores", Order = 4)]
		public List<uint> star_scores = new List<uint>();
	}
	
}
