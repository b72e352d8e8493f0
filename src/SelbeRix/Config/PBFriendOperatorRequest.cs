/*
 * Asks for one operation of an EFriendOpType on a list of user id strings. protobuf-net reads and
 * writes the operation type through the type property, which stores it in _type.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
	[global::System.Serializable]
	[global::ProtoBuf.ProtoContract(Name="PBFriendOperatorRequest")]
	[System.Xml.Serialization.XmlType(TypeName="PBFriendOperatorRequest")]
	public class PBFriendOperatorRequest
	{
		
		public PBFriendOperatorRequest() {}
		
		public EFriendOpType _type;
		/// <summary>
		/// IsRequired makes protobuf-net write the type even when it holds the enum's zero value.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name="type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[System.Xml.Serialization.XmlAttribute("type")]
		public EFriendOpType type
		{
			get { return _type; }
			set { _type = value; }
		}
  
		/// <summary>
		/// Each id is a separate tag-2 string. List order is kept, and an empty list sends no ids.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, Name="user_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlElement("user_id", Order = 2)]
		public List<string> user_id = new List<string>();
	}
	
}
