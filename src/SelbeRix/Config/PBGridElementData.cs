/*
 * Defines the saved contents of one grid cell in a form that both protobuf-net and XmlSerializer
 * can read and write. The contents are an availability flag plus seven optional PBMapElementData
 * slots: four tile slots, one building slot and two decoration slots. Each slot is identified on
 * the wire by a fixed protobuf tag from 2 to 8, and in XML by an element name written in its Order
 * sequence. A null slot or a false flag is left out of both outputs, so a reader sees a missing
 * entry as null or false.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

using valueType = System.Byte;
using size_t = System.UInt64;

namespace SelbeRix.Config
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PBGridElementData")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBGridElementData")]
	public class PBGridElementData : object
	{
		/// <summary>
		/// Tag 1 is written as a varint only when true, as key byte 8 followed by 1. False matches
		/// the DefaultValue, so both serializers skip it. In XML it is an attribute rather than a
		/// child element.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="available", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
		[global::System.Xml.Serialization.XmlAttribute("available")]
		public bool available;

		/// <summary>
		/// The tile slots use tags 2 to 5 with matching XML Order values. protobuf-net matches
		/// fields by tag, not by name, so renumbering a tag stops existing binary data from landing
		/// in this field. Renaming the C# field changes neither format, because both names are
		/// given explicitly.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="firstTileData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
		[global::System.Xml.Serialization.XmlElement("firstTileData", Order = 2)]
		public global::SelbeRix.Config.PBMapElementData firstTileData;

		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="secondTileData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
		[global::System.Xml.Serialization.XmlElement("secondTileData", Order = 3)]
		public global::SelbeRix.Config.PBMapElementData secondTileData;

		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="thirdTileData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
		[global::System.Xml.Serialization.XmlElement("thirdTileData", Order = 4)]
		public global::SelbeRix.Config.PBMapElementData thirdTileData;

		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="fourthTileData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
		[global::System.Xml.Serialization.XmlElement("fourthTileData", Order = 5)]
		public global::SelbeRix.Config.PBMapElementData fourthTileData;

		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="buildingData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
		[global::System.Xml.Serialization.XmlElement("buildingData", Order = 6)]
		public global::SelbeRix.Config.PBMapElementData buildingData;

		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="firstDecorateData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
		[global::System.Xml.Serialization.XmlElement("firstDecorateData", Order = 7)]
		public global::SelbeRix.Config.PBMapElementData firstDecorateData;

		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="secondDecorateData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
		[global::System.Xml.Serialization.XmlElement("secondDecorateData", Order = 8)]
		public global::SelbeRix.Config.PBMapElementData secondDecorateData;
	}
}
