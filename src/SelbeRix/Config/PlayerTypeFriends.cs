/*
 * Groups PBPlayerFriendData entries under one EFriendType. FT_None is the declared default and is
 * omitted, so a group of that type writes only its friends. Nothing here stops the same user from
 * appearing in several groups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
	[global::System.Serializable]
	[global::ProtoBuf.ProtoContract(Name="PlayerTypeFriends")]
	[System.Xml.Serialization.XmlType(TypeName="PlayerTypeFriends")]
	public class PlayerTypeFriends
	{
        
		public PlayerTypeFriends() {}
		
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(EFriendType.FT_None)]
		[System.Xml.Serialization.XmlAttribute("type")]
		public EFriendType type = EFriendType.FT_None;
  
		/// <summary>
		/// Each friend is embedded as a tag-2 item, and list order is kept.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, Name="friend", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlElement("friend", Order = 2)]
		public List<PBPlayerFriendData> friend = new List<PBPlayerFriendData>();
	}
	
}
