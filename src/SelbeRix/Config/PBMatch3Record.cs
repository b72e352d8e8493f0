/*
 * Stores one entry of a recorded match: a frame count, an EMatch3RecordType, two cell coordinates
 * (x0, y0) and (x1, y1), and a chip id. Every field is omitted at its default, so a record with
 * all defaults serializes to an empty message. PBMatch3Replay.records holds a list of these.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
	[global::System.Serializable]
	[global::ProtoBuf.ProtoContract(Name="PBMatch3Record")]
	[System.Xml.Serialization.XmlType(TypeName="PBMatch3Record")]
	public class PBMatch3Record
	{
		
		public PBMatch3Record() {}
		
		/// <summary>
		/// uint frame counter; 0 is left out and reads back as 0.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="frame_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		[System.Xml.Serialization.XmlAttribute("frame_count")]
		public uint frame_count = default(uint);
  
		/// <summary>
		/// MR_Swap is the default and is not written. A swap record therefore adds nothing for this
		/// field, while any other type adds a tag-2 varint.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="record_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(EMatch3RecordType.MR_Swap)]
		[System.Xml.Serialization.XmlAttribute("record_type")]
		public EMatch3RecordType record_type = EMatch3RecordType.MR_Swap;
  
		/// <summary>
		/// Coordinates are uint, so no negative cell position can be stored. A cell at (0,0) writes
		/// neither tag 3 nor tag 4.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="x0", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		[System.Xml.Serialization.XmlAttribute("x0")]
		public uint x0 = default(uint);
  
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="y0", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		[System.Xml.Serialization.XmlAttribute("y0")]
		public uint y0 = default(uint);
  
		/// <summary>
		/// Second cell. As with the first, 0 values are not written and read back as 0.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="x1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		[System.Xml.Serialization.XmlAttribute("x1")]
		public uint x1 = default(uint);
  
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="y1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		[System.Xml.Serialization.XmlAttribute("y1")]
		public uint y1 = default(uint);
  
		/// <summary>
		/// A chip_id of 0 matches the default and is omitted.
		/// </summary>
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="chip_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		[System.Xml.Serialization.XmlAttribute("chip_id")]
		public uint chip_id = default(uint);
	}
	
}
