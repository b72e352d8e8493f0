/*
 * Pairs two PBCellPos values, pos_min and pos_max, as one message. Either may be null, and a null
 * member is written neither to protobuf nor to XML, so readers must check both before use.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
	[global::System.Serializable]
	[global::ProtoBuf.ProtoContract(Name="PBCameraInfo")]
	[System.Xml.Serialization.XmlType(TypeName="PBCameraInfo")]
	public class PBCameraInfo
	{
		
		public PBCameraInfo() {}
		
		/// <summary>
		/// Stays null when tag 1 is absent on reading, and likewise pos_max for tag 2.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="pos_min", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
		[System.Xml.Serialization.XmlElement("pos_min", Order = 1)]
		public PBCellPos pos_min = null;
  
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="pos_max", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
		[System.Xml.Serialization.XmlElement("pos_max", Order = 2)]
		public PBCellPos pos_max = null;
	}
	
}
