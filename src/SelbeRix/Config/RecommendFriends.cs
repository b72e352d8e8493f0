/*
 * Combines full PBPlayerFriendData entries, lists of id strings and a refresh_time int. The lists
 * serialize as repeated embedded messages in order, and refresh_time is omitted when 0.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
	[global::System.Serializable]
	[global::ProtoBuf.ProtoContract(Name="RecommendFriends")]
	[System.Xml.Serialization.XmlType(TypeName="RecommendFriends")]
	public class RecommendFriends
	{
		
		public RecommendFriends() {}
		
		[global::ProtoBuf.ProtoMember(1, Name="friend", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlElement("friend", Order = 1)]
		public List<PBPlayerFriendData> friend = new List<PBPlayerFriendData>();
  
		/// <summary>
		/// Each RecommendFriendIdList is a separate tag-2 item, and its own ids stay grouped inside
		/// it.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, Name="id_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlElement("id_list", Order = 2)]
		public List<RecommendFriendIdList> id_list = new List<RecommendFriendIdList>();
  
		/// <summary>
		/// Plain TwosComplement int: a non-negative value takes at most five bytes, while any
		/// negative value takes ten.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="refresh_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
		[System.Xml.Serialization.XmlAttribute("refresh_time")]
		public int refresh_time = default(int);
	}
	
}
