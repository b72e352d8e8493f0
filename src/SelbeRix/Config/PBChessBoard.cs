/*
 * Describes a board: integer width, height and x/y offsets, the list of PBCell entries, a default
 * ESide gravity and a flag. Every scalar is an XML attribute, while cells are XML child elements.
 * In protobuf each field is keyed by its tag number, so tags must stay fixed for stored data to
 * keep reading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
	[global::System.Serializable]
	[global::ProtoBuf.ProtoContract(Name="PBChessBoard")]
	[System.Xml.Serialization.XmlType(TypeName="PBChessBoard")]
	public class PBChessBoard
	{
        
		/// <summary>
		/// XmlSerializer needs this public parameterless constructor to create instances.
		/// </summary>
		public PBChessBoard() {}
		
		/// <summary>
		/// Plain varint. A value of 0 equals the default and is omitted, so a board saved with
		/// width 0 reads back as 0 from the initializer.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="width", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
		[System.Xml.Serialization.XmlAttribute("width")]
		public int width = default(int);
  
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="height", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
		[System.Xml.Serialization.XmlAttribute("height")]
		public int height = default(int);
  
		/// <summary>
		/// Offsets may be negative, but TwosComplement writes any negative int32 as a ten-byte
		/// varint. For example, -1 takes ten bytes while 1 takes one.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="offset_x", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
		[System.Xml.Serialization.XmlAttribute("offset_x")]
		public int offset_x = default(int);
  
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="offset_y", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
		[System.Xml.Serialization.XmlAttribute("offset_y")]
		public int offset_y = default(int);
  
		/// <summary>
		/// No default applies here. An empty list produces no tag-5 items and reads back as the
		/// empty list from the initializer.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5, Name="cells", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlElement("cells", Order = 5)]
		public List<PBCell> cells = new List<PBCell>();
  
		/// <summary>
		/// Side_Bottom is both the initializer and the declared default, so it is never written.
		/// Changing one without the other would make stored data read back with a different
		/// gravity.
		/// </summary>
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="default_gravity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(ESide.Side_Bottom)]
		[System.Xml.Serialization.XmlAttribute("default_gravity")]
		public ESide default_gravity = ESide.Side_Bottom;
  
		/// <summary>
		/// Defaults to true, so only false is written. Any reader of this data must treat a missing
		/// tag 7 as true.
		/// </summary>
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="falling_init", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(true)]
		[System.Xml.Serialization.XmlAttribute("falling_init")]
		public bool falling_init = true;
	}
	
}
