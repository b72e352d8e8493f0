/*
 * Summarizes a level: id, number, alias, description, two images as byte arrays, create and modify
 * times, a sync flag and a levelSetting byte array. Every member is an XML attribute, so
 * XmlSerializer writes the byte arrays as base64 text inside attributes. Each protobuf member is
 * keyed by its tag, and those tags must keep their meaning for stored summaries to read back.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
	[global::System.Serializable]
	[global::ProtoBuf.ProtoContract(Name="PBLevelSummary")]
	[System.Xml.Serialization.XmlType(TypeName="PBLevelSummary")]
	public class PBLevelSummary
	{
        
		public PBLevelSummary() {}
		
		/// <summary>
		/// Strings default to empty and are omitted when empty; this holds for the id, alias and
		/// description.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="level_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
		[System.Xml.Serialization.XmlAttribute("level_id")]
		public string level_id = System.String.Empty;
  
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="level_num", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		[System.Xml.Serialization.XmlAttribute("level_num")]
		public uint level_num = default(uint);
  
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="alias_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
		[System.Xml.Serialization.XmlAttribute("alias_name")]
		public string alias_name = System.String.Empty;
  
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="description", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
		[System.Xml.Serialization.XmlAttribute("description")]
		public string description = System.String.Empty;
  
		/// <summary>
		/// Null by default; a null array writes nothing and reads back as null.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="thumbnail", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
		[System.Xml.Serialization.XmlAttribute("thumbnail")]
		public byte[] thumbnail = null;
  
		/// <summary>
		/// Same handling as thumbnail, under tag 7: raw bytes carried unchanged.
		/// </summary>
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="qrc_icon", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
		[System.Xml.Serialization.XmlAttribute("qrc_icon")]
		public byte[] qrc_icon = null;
  
		/// <summary>
		/// Two uint times with no unit fixed here. Both are omitted at 0, so a summary never given
		/// times reads back with 0 in each.
		/// </summary>
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="create_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		[System.Xml.Serialization.XmlAttribute("create_time")]
		public uint create_time = default(uint);
  
		[global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="modify_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		[System.Xml.Serialization.XmlAttribute("modify_time")]
		public uint modify_time = default(uint);
  
		/// <summary>
		/// False is the default and is not written, so only true appears on the wire.
		/// </summary>
		[global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="sync_tag", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		[System.Xml.Serialization.XmlAttribute("sync_tag")]
		public bool sync_tag = default(bool);
  
		/// <summary>
		/// Opaque byte payload carried as is under tag 11; nothing in this class parses it.
		/// </summary>
		[global::ProtoBuf.ProtoMember(11, IsRequired = false, Name="levelSetting", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
		[System.Xml.Serialization.XmlAttribute("levelSetting")]
		public byte[] levelSetting = null;
	}
	
}
