/*
 * Wraps a list of PlayerTypeFriends groups, each holding the friends of one EFriendType.
 * PBFriendOperatorResponse carries one as friend_datas, and an empty list serializes to an empty
 * message.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
	[global::System.Serializable]
	[global::ProtoBuf.ProtoContract(Name="PlayerAllFriendsDatas")]
	[System.Xml.Serialization.XmlType(TypeName="PlayerAllFriendsDatas")]
	public class PlayerAllFriendsDatas
	{
        
		public PlayerAllFriendsDatas() {}
		
		[global::ProtoBuf.ProtoMember(1, Name="db_data", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlElement("db_data", Order = 1)]
		public List<PlayerTypeFriends> db_data = new List<PlayerTypeFriends>();
	}
	
}
