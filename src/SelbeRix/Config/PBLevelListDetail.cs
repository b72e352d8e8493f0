/*
 * Models a tree of level lists. Each node has an id, an alias name, a create time, child nodes in
 * sub_lists and PBLevelSummary entries in levels. Children nest through tag 4, so a whole tree is
 * written as messages embedded inside their parents. XML elements take Order values equal to their
 * tags, while the scalars are attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
	[global::System.Serializable]
	[global::ProtoBuf.ProtoContract(Name="PBLevelListDetail")]
	[System.Xml.Serialization.XmlType(TypeName="PBLevelListDetail")]
	public class PBLevelListDetail
	{
		
		public PBLevelListDetail() {}
		
		/// <summary>
		/// Empty string is the declared default, so an empty id is not written and reads back
		/// empty.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="list_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
		[System.Xml.Serialization.XmlAttribute("list_id")]
		public string list_id = System.String.Empty;
  
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="alias_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
		[System.Xml.Serialization.XmlAttribute("alias_name")]
		public string alias_name = System.String.Empty;
  
		/// <summary>
		/// Plain uint with no unit fixed here; 0 is omitted.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="create_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		[System.Xml.Serialization.XmlAttribute("create_time")]
		public uint create_time = default(uint);
  
		/// <summary>
		/// Recursive field: each child is a full PBLevelListDetail embedded as a tag-4 item, and
		/// children keep their order.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4, Name="sub_lists", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlElement("sub_lists", Order = 4)]
		public List<PBLevelListDetail> sub_lists = new List<PBLevelListDetail>();
  
		/// <summary>
		/// Level summaries of this node, in list order; an empty list writes nothing.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5, Name="levels", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlElement("levels", Order = 5)]
		public List<PBLevelSummary> levels = new List<PBLevelSummary>();
	}
	
}
