/*
 * Pairs a uint seed value with a string name. Both are omitted at their defaults of 0 and empty,
 * so a seed of 0 with no name serializes to an empty message. PBSeedInfo.alternative_seed holds a
 * list of these.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
	[global::System.Serializable]
	[global::ProtoBuf.ProtoContract(Name="PBSeed")]
	[System.Xml.Serialization.XmlType(TypeName="PBSeed")]
	public class PBSeed
	{
        
		public PBSeed() {}
		
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="seed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		[System.Xml.Serialization.XmlAttribute("seed")]
		public uint seed = default(uint);
  
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="seed_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
		[System.Xml.Serialization.XmlAttribute("seed_name")]
		public string seed_name = System.String.Empty;
	}
	
}
