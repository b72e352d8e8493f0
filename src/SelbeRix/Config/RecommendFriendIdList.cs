/*
 * Holds a list of id strings, each written as its own tag-1 item in list order. RecommendFriends
 * keeps a list of these as id_list, and an empty instance serializes to an empty message.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
	[global::System.Serializable]
	[global::ProtoBuf.ProtoContract(Name="RecommendFriendIdList")]
	[System.Xml.Serialization.XmlType(TypeName="RecommendFriendIdList")]
	public class RecommendFriendIdList
	{
		
		public RecommendFriendIdList() {}
		
		[global::ProtoBuf.ProtoMember(1, Name="id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlElement("id", Order = 1)]
		public List<string> id = new List<string>();
	}
	
}
