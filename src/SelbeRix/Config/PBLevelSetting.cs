/*
 * Gathers what one level needs: id, number and name, a PBLevelGoal, camera bounds, seed
 * information, a drop table of PBBirthPattern items, the PBChessBoard, per-chip-type pattern
 * groups, background strings and a PBLevelHero. Scalars are XML attributes, while nested messages
 * and lists are XML elements whose Order values follow the protobuf tags. Single nested messages
 * default to null and lists to empty. Code reading a loaded setting must therefore handle a
 * missing goal, board, seed info or hero.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;

namespace SelbeRix.Config
{
	[global::System.Serializable]
	[global::ProtoBuf.ProtoContract(Name="PBLevelSetting")]
	[System.Xml.Serialization.XmlType(TypeName="PBLevelSetting")]
	public class PBLevelSetting
	{
		
		public PBLevelSetting() {}
		
		/// <summary>
		/// Empty strings are the declared default and are left out of the output, as for
		/// level_name.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="level_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
		[System.Xml.Serialization.XmlAttribute("level_id")]
		public string level_id = System.String.Empty;
  
		/// <summary>
		/// A level_num of 0 is omitted and reads back as 0.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="level_num", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		[System.Xml.Serialization.XmlAttribute("level_num")]
		public uint level_num = default(uint);
  
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="level_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
		[System.Xml.Serialization.XmlAttribute("level_name")]
		public string level_name = System.String.Empty;
  
		/// <summary>
		/// Null when absent; protobuf-net writes nothing for a null member, the same for seed_info,
		/// chess_board and hero.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="level_goal", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
		[System.Xml.Serialization.XmlElement("level_goal", Order = 4)]
		public PBLevelGoal level_goal = null;
  
		/// <summary>
		/// Each PBCameraInfo is an embedded tag-5 item, kept in list order.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5, Name="cameras", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlElement("cameras", Order = 5)]
		public List<PBCameraInfo> cameras = new List<PBCameraInfo>();
  
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="seed_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
		[System.Xml.Serialization.XmlElement("seed_info", Order = 6)]
		public PBSeedInfo seed_info = null;
  
		/// <summary>
		/// Flat list of PBBirthPattern, held apart from the grouped patterns under tag 9, which
		/// carry a chip type per group.
		/// </summary>
		[global::ProtoBuf.ProtoMember(7, Name="drop_table", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlElement("drop_table", Order = 7)]
		public List<PBBirthPattern> drop_table = new List<PBBirthPattern>();
  
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="chess_board", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
		[System.Xml.Serialization.XmlElement("chess_board", Order = 8)]
		public PBChessBoard chess_board = null;
  
		/// <summary>
		/// Each group pairs an EChipType with its own pattern list. Nothing here stops two groups
		/// from sharing one chip type.
		/// </summary>
		[global::ProtoBuf.ProtoMember(9, Name="pattern_group", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlElement("pattern_group", Order = 9)]
		public List<PBBirthPatternGroup> pattern_group = new List<PBBirthPatternGroup>();
  
		/// <summary>
		/// Background entries are plain strings, one tag-10 item each, with order kept.
		/// </summary>
		[global::ProtoBuf.ProtoMember(10, Name="background", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.Xml.Serialization.XmlElement("background", Order = 10)]
		public List<string> background = new List<string>();
  
		[global::ProtoBuf.ProtoMember(11, IsRequired = false, Name="hero", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
		[System.Xml.Serialization.XmlElement("hero", Order = 11)]
		public PBLevelHero hero = null;
	}
	
}
