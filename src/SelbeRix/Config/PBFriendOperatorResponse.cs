/*
 * Wraps one PlayerAllFriendsDatas as the reply payload. When friend_datas is null nothing is
 * written for it, and a reply without tag 1 reads back as null, so callers must check it before
 * walking the nested friend lists.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
	[global::System.Serializable]
	[global::ProtoBuf.ProtoContract(Name="PBFriendOperatorResponse")]
	[System.Xml.Serialization.XmlType(TypeName="PBFriendOperatorResponse")]
	public class PBFriendOperatorResponse
	{
        
		public PBFriendOperatorResponse() {}
		
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="friend_datas", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
		[System.Xml.Serialization.XmlElement("friend_datas", Order = 1)]
		public PlayerAllFriendsDatas friend_datas = null;
	}
	
}
