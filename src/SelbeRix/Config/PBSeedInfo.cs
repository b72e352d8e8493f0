/*
 * Holds one fixed uint seed and a list of alternative PBSeed entries. PBLevelSetting carries one
 * of these as seed_info.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
	[global::System.Serializable]
	[global::ProtoBuf.ProtoContract(Name="PBSeedInfo")]
	[System.Xml.Serialization.XmlType(TypeName="PBSeedInfo")]
	public class PBSeedInfo
	{
        
		public PBSeedInfo() {}
		
		/// <summary>
		/// 0 is the default and is omitted, so a fixed seed of 0 cannot be told apart from none on
		/// the wire.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="fixed_seed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		[System.Xml.Serialization.XmlAttribute("fixed_seed")]
		public uint fixed_seed = default(uint);
  
		/// <summary>
		/// Alternatives keep their list order; an empty list writes nothing.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, Name="alternative_seed", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlElement("alternative_seed", Order = 2)]
		public List<PBSeed> alternative_seed = new List<PBSeed>();
	}
	
}
