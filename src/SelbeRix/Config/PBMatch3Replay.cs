/*
 * Bundles a recorded session: level folder, id and name, a uint seed and the PBMatch3Record list.
 * The strings are XML attributes, and the records are XML elements with Order 5 to match their
 * tag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
	[global::System.Serializable]
	[global::ProtoBuf.ProtoContract(Name="PBMatch3Replay")]
	[System.Xml.Serialization.XmlType(TypeName="PBMatch3Replay")]
	public class PBMatch3Replay
	{
        
		public PBMatch3Replay() {}
		
		/// <summary>
		/// String fields default to empty and are omitted when empty, as for level_id and
		/// level_name.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="level_folder", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
		[System.Xml.Serialization.XmlAttribute("level_folder")]
		public string level_folder = System.String.Empty;
  
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="level_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
		[System.Xml.Serialization.XmlAttribute("level_id")]
		public string level_id = System.String.Empty;
  
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="level_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
		[System.Xml.Serialization.XmlAttribute("level_name")]
		public string level_name = System.String.Empty;
  
		/// <summary>
		/// Unsigned varint; a seed of 0 is omitted and reads back as 0, the same as no seed.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="seed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		[System.Xml.Serialization.XmlAttribute("seed")]
		public uint seed = default(uint);
  
		/// <summary>
		/// Records are written as tag-5 items in list order and read back in that order, so their
		/// sequence survives a round trip. An empty list writes nothing.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5, Name="records", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlElement("records", Order = 5)]
		public List<PBMatch3Record> records = new List<PBMatch3Record>();
	}
	
}
