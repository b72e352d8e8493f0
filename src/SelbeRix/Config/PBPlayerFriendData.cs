/*
 * Describes one friend entry: a required user id, a display name, a current level, a
 * triple_star_pro value, a head id, an is_can_add flag and a head name. Three ints use ZigZag
 * encoding. Members are declared with tags 4, 5 then 3, but protobuf-net keys fields by tag, so
 * declaration order does not change the wire format.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
	[global::System.Serializable]
	[global::ProtoBuf.ProtoContract(Name="PBPlayerFriendData")]
	[System.Xml.Serialization.XmlType(TypeName="PBPlayerFriendData")]
	public class PBPlayerFriendData
	{
		
		public PBPlayerFriendData() {}
		
		public string _user_id;
		/// <summary>
		/// IsRequired means protobuf-net writes this member even when it holds a default. The
		/// property reads and writes _user_id directly.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name="user_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlAttribute("user_id")]
		public string user_id
		{
			get { return _user_id; }
			set { _user_id = value; }
		}
  
		/// <summary>
		/// Empty strings are the default and are left out, as for head_name.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="user_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
		[System.Xml.Serialization.XmlAttribute("user_name")]
		public string user_name = System.String.Empty;
  
		/// <summary>
		/// ZigZag keeps small negative and positive numbers short: -1 becomes 1 and 1 becomes 2,
		/// one byte each. 0 is the default and is omitted.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="current_level", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
        [global::System.ComponentModel.DefaultValueAttribute((int)0)]
		[System.Xml.Serialization.XmlAttribute("current_level")]
		public int current_level = (int)0;
  
		/// <summary>
		/// Same encoding as current_level, under tag 5.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="triple_star_pro", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
        [global::System.ComponentModel.DefaultValueAttribute((int)0)]
		[System.Xml.Serialization.XmlAttribute("triple_star_pro")]
		public int triple_star_pro = (int)0;
  
		/// <summary>
		/// head_id defaults to 1, not 0, so 1 is left out on the wire while 0 is written. A message
		/// missing tag 3 reads back 1 from the initializer.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="head_id", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
        [global::System.ComponentModel.DefaultValueAttribute((int)1)]
		[System.Xml.Serialization.XmlAttribute("head_id")]
		public int head_id = (int)1;
  
		/// <summary>
		/// True is the default, so only false is written.
		/// </summary>
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="is_can_add", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(true)]
		[System.Xml.Serialization.XmlAttribute("is_can_add")]
		public bool is_can_add = true;
  
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="head_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
		[System.Xml.Serialization.XmlAttribute("head_name")]
		public string head_name = System.String.Empty;
	}
	
}
