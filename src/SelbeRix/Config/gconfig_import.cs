/*
 * Plain data contracts for configuration records, each public field mapped twice: protobuf-net
 * attributes give its tag number and wire encoding, and XmlSerializer attributes give its XML
 * attribute or element name. The same object can therefore be read from or written to either
 * binary protobuf or XML. Some classes only hold lists of others, building trees such as
 * PBSwapTips and PBKiteTargetConfigsRules. There are no methods, no shared state and no required
 * call order; every field is public, mutable and starts at the value its initializer gives.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
	/// <summary>
	/// Two int scalars map to XML attributes and two int lists map to repeated child elements. The
	/// two lists are independent: nothing here makes them the same length or pairs entries by
	/// index. The explicit contract and XmlType names keep the external names fixed even if the C#
	/// class is renamed.
	/// </summary>
	[ProtoBuf.ProtoContract(Name = @"PBInitCharacter")]
	[XmlType(TypeName = @"PBInitCharacter")]
	[System.Serializable]
	public class PBInitCharacter
	{
		/// <summary>
		/// With IsRequired false and a DefaultValue of 0, a 0 is left out by both serializers, and
		/// a missing value reads back as 0 from the initializer. A stored 0 and an absent field
		/// therefore cannot be told apart. The same holds for every scalar field below that has a
		/// matching default.
		/// </summary>
		[ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"display_rate", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		[XmlAttribute("display_rate")]
		public int display_rate = default(int);
		[ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"greet_rate", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		[XmlAttribute("greet_rate")]
		public int greet_rate = default(int);
		/// <summary>
		/// This is a repeated, non-packed field: each entry is written as its own tag-3 varint, and
		/// an empty list writes nothing. In XML each entry is a separate characterId element with
		/// no wrapper. Once any member uses XmlElement Order, XmlSerializer requires Order on every
		/// element member of the class, so a new list field needs one too.
		/// </summary>
		[ProtoBuf.ProtoMember(3, Name = @"characterId", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[XmlElement(@"characterId", Order = 3)]
		public List<int> characterId = new List<int>();
		[ProtoBuf.ProtoMember(4, Name = @"characterPointId", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[XmlElement(@"characterPointId", Order = 4)]
		public List<int> characterPointId = new List<int>();
	}

	/// <summary>
	/// The declaration order here (stepId, tag 3, before areaId, tag 2) differs from the tag order.
	/// protobuf-net identifies fields only by tag number, so moving a declaration is harmless.
	/// Changing a number, however, makes earlier data decode into the wrong field.
	/// </summary>
	[ProtoBuf.ProtoContract(Name = @"PBBuildingConfig")]
	[XmlType(TypeName = @"PBBuildingConfig")]
	[System.Serializable]
	public class PBBuildingConfig
	{
		[ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		[XmlAttribute("id")]
		public int id = default(int);
		[ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"stepId", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		[XmlAttribute("stepId")]
		public int stepId = default(int);
		/// <summary>
		/// An empty string counts as the default and is not written, so an absent value reads back
		/// as string.Empty rather than null.
		/// </summary>
		[ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"areaId", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue("")]
		[XmlAttribute("areaId")]
		public string areaId = string.Empty;
		[ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"is_multiple", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue(default(bool))]
		[XmlAttribute("is_multiple")]
		public bool is_multiple = default(bool);
		[ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"is_spendtime", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue(default(bool))]
		[XmlAttribute("is_spendtime")]
		public bool is_spendtime = default(bool);
		[ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"has_appearance", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue(default(bool))]
		[XmlAttribute("has_appearance")]
		public bool has_appearance = default(bool);
		[ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"build_time", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		[XmlAttribute("build_time")]
		public int build_time = default(int);
		/// <summary>
		/// The enum is written as a varint of its numeric value, and BC_Default is the value left
		/// out. Changing the number behind an enum member changes what stored data decodes to.
		/// </summary>
		[ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"build_clicktype", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(EBuildingClickType.BC_Default)]
		[XmlAttribute("build_clicktype")]
		public EBuildingClickType build_clicktype = EBuildingClickType.BC_Default;
		[ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"appearance_config_id", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		[XmlAttribute("appearance_config_id")]
		public int appearance_config_id = default(int);
		[ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"interaction_config_id", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		[XmlAttribute("interaction_config_id")]
		public int interaction_config_id = default(int);
	}

	/// <summary>
	/// Each list entry is a nested message, written length-delimited under tag 2, and in XML as a
	/// repeated appearances element holding its own attributes.
	/// </summary>
	[ProtoBuf.ProtoContract(Name = @"PBAppearanceConfig")]
	[XmlType(TypeName = @"PBAppearanceConfig")]
	[System.Serializable]
	public class PBAppearanceConfig
	{
		[ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		[XmlAttribute("id")]
		public int id = default(int);
		[ProtoBuf.ProtoMember(2, Name = @"appearances", DataFormat = ProtoBuf.DataFormat.Default)]
		[XmlElement(@"appearances", Order = 2)]
		public List<PBBuildingAppearance> appearances = new List<PBBuildingAppearance>();
	}

	[ProtoBuf.ProtoContract(Name = @"PBBuildingAppearance")]
	[XmlType(TypeName = @"PBBuildingAppearance")]
	[System.Serializable]
	public class PBBuildingAppearance
	{
		[ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"appearance_id", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		[XmlAttribute("appearance_id")]
		public int appearance_id = default(int);
		[ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"prefab", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue("")]
		[XmlAttribute("prefab")]
		public string prefab = string.Empty;
		[ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"icon", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue("")]
		[XmlAttribute("icon")]
		public string icon = string.Empty;
		/// <summary>
		/// FixedSize makes this float a 4-byte fixed32 value instead of a varint, and 0.0 is the
		/// value left out. XmlSerializer formats the attribute with culture-invariant number
		/// formatting, so a decimal point is used regardless of locale.
		/// </summary>
		[ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"cost", DataFormat = ProtoBuf.DataFormat.FixedSize)]
		[DefaultValue(default(float))]
		[XmlAttribute("cost")]
		public float cost = default(float);
		[ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"name", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue("")]
		[XmlAttribute("name")]
		public string name = string.Empty;
	}

	/// <summary>
	/// Four free-form strings kept exactly as read; nothing in this class parses or checks them,
	/// and an empty one is not written.
	/// </summary>
	[ProtoBuf.ProtoContract(Name = @"PBServerList")]
	[XmlType(TypeName = @"PBServerList")]
	[System.Serializable]
	public class PBServerList
	{
		[ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"game_addr", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue("")]
		[XmlAttribute("game_addr")]
		public string game_addr = string.Empty;
		[ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"login_addr", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue("")]
		[XmlAttribute("login_addr")]
		public string login_addr = string.Empty;
		[ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"bi_addr", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue("")]
		[XmlAttribute("bi_addr")]
		public string bi_addr = string.Empty;
		[ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"update_control", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue("")]
		[XmlAttribute("update_control")]
		public string update_control = string.Empty;
	}

	/// <summary>
	/// This class has a single int field. Version 0 is never written, so it is indistinguishable
	/// from a record with no version.
	/// </summary>
	[ProtoBuf.ProtoContract(Name = @"PBDataVersionInfo")]
	[XmlType(TypeName = @"PBDataVersionInfo")]
	[System.Serializable]
	public class PBDataVersionInfo
	{
		[ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"data_version", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		[XmlAttribute("data_version")]
		public int data_version = default(int);
	}

	/// <summary>
	/// Tag 1 has the same name and encoding as in PBDataVersionInfo, so bytes that contain only tag
	/// 1 decode correctly into either class. A parser for PBDataVersionInfo skips tags 2 and 3 of
	/// this class as unknown fields.
	/// </summary>
	[ProtoBuf.ProtoContract(Name = @"PBFileVersionList")]
	[XmlType(TypeName = @"PBFileVersionList")]
	[System.Serializable]
	public class PBFileVersionList
	{
		[ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"data_version", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		[XmlAttribute("data_version")]
		public int data_version = default(int);
		[ProtoBuf.ProtoMember(2, Name = @"file_version", DataFormat = ProtoBuf.DataFormat.Default)]
		[XmlElement(@"file_version", Order = 2)]
		public List<PBFileVersion> file_version = new List<PBFileVersion>();
		/// <summary>
		/// This field has tag 3 although it is declared after the list. In XML it is always an
		/// attribute of the element, never placed among the file_version children.
		/// </summary>
		[ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"repository_hash", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue("")]
		[XmlAttribute("repository_hash")]
		public string repository_hash = string.Empty;
	}

	/// <summary>
	/// Each entry describes one file by its path, a string hash, a numeric checksum, a byte size
	/// and a format string; all five are optional on the wire.
	/// </summary>
	[ProtoBuf.ProtoContract(Name = @"PBFileVersion")]
	[XmlType(TypeName = @"PBFileVersion")]
	[System.Serializable]
	public class PBFileVersion
	{
		[ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"file_path", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue("")]
		[XmlAttribute("file_path")]
		public string file_path = string.Empty;
		[ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"hash", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue("")]
		[XmlAttribute("hash")]
		public string hash = string.Empty;
		/// <summary>
		/// An unsigned varint uses 7 bits per byte, so values of 2^28 or more take 5 bytes. For
		/// example, 0xFFFFFFFF is written as 5 bytes, and 0x7F as 1 byte.
		/// </summary>
		[ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"crc32", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(0L)]
		[XmlAttribute("crc32")]
		public uint crc32 = default(uint);
		/// <summary>
		/// As a uint, this value is capped at 4,294,967,295, one byte short of 4 GiB. Larger sizes
		/// cannot be represented in this field.
		/// </summary>
		[ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"size", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(0L)]
		[XmlAttribute("size")]
		public uint size = default(uint);
		[ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"format_type", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue("")]
		[XmlAttribute("format_type")]
		public string format_type = string.Empty;
	}

	/// <summary>
	/// The two weights are unsigned, so a negative value cannot be stored in them. A weight of 0 is
	/// not written and reads back as 0.
	/// </summary>
	[ProtoBuf.ProtoContract(Name = @"PBSwapTipInfo")]
	[XmlType(TypeName = @"PBSwapTipInfo")]
	[System.Serializable]
	public class PBSwapTipInfo
	{
		[ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(0L)]
		[XmlAttribute("id")]
		public uint id = default(uint);
		[ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"use_form", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue(default(bool))]
		[XmlAttribute("use_form")]
		public bool use_form = default(bool);
		[ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"match_weight", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(0L)]
		[XmlAttribute("match_weight")]
		public uint match_weight = default(uint);
		[ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"bonus_weight", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(0L)]
		[XmlAttribute("bonus_weight")]
		public uint bonus_weight = default(uint);
	}

	/// <summary>
	/// PBSwapTips uses this shape in two separate lists, bonus_combines and bonus_single. An
	/// entry's meaning comes from which list holds it, not from any field inside it.
	/// </summary>
	[ProtoBuf.ProtoContract(Name = @"PBSwapMatchBonus")]
	[XmlType(TypeName = @"PBSwapMatchBonus")]
	[System.Serializable]
	public class PBSwapMatchBonus
	{
		/// <summary>
		/// Its default, SwapList_Form, is the same as in PBSwapMatchForm. An entry that omits
		/// list_type therefore reads back as SwapList_Form in both classes.
		/// </summary>
		[ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"list_type", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(ESwapTipListType.SwapList_Form)]
		[XmlAttribute("list_type")]
		public ESwapTipListType list_type = ESwapTipListType.SwapList_Form;
		[ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"bonus1_id", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(0L)]
		[XmlAttribute("bonus1_id")]
		public uint bonus1_id = default(uint);
		[ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"bonus2_id", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(0L)]
		[XmlAttribute("bonus2_id")]
		public uint bonus2_id = default(uint);
		[ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"swap_type", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(ESwapBonusType.SwapType_BonusComb)]
		[XmlAttribute("swap_type")]
		public ESwapBonusType swap_type = ESwapBonusType.SwapType_BonusComb;
		/// <summary>
		/// Under TwosComplement a negative int is written as a 10-byte varint, for example -1. Zero
		/// is omitted, and a positive value below 128 takes a single byte.
		/// </summary>
		[ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"priority", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		[XmlAttribute("priority")]
		public int priority = default(int);
	}

	/// <summary>
	/// The three int offsets and the flag are independent fields, and this class does not check or
	/// relate them to one another. Priority follows the same encoding rules as in PBSwapMatchBonus.
	/// </summary>
	[ProtoBuf.ProtoContract(Name = @"PBSwapMatchForm")]
	[XmlType(TypeName = @"PBSwapMatchForm")]
	[System.Serializable]
	public class PBSwapMatchForm
	{
		[ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"list_type", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(ESwapTipListType.SwapList_Form)]
		[XmlAttribute("list_type")]
		public ESwapTipListType list_type = ESwapTipListType.SwapList_Form;
		[ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"forward", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		[XmlAttribute("forward")]
		public int forward = default(int);
		[ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"backward", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		[XmlAttribute("backward")]
		public int backward = default(int);
		[ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"flank", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		[XmlAttribute("flank")]
		public int flank = default(int);
		[ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"square", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue(default(bool))]
		[XmlAttribute("square")]
		public bool square = default(bool);
		[ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"priority", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		[XmlAttribute("priority")]
		public int priority = default(int);
	}

	/// <summary>
	/// This class aggregates four independent lists under tags 1 to 4. Any of them may be empty,
	/// and nothing here links an entry in one list to an entry in another.
	/// </summary>
	[ProtoBuf.ProtoContract(Name = @"PBSwapTips")]
	[XmlType(TypeName = @"PBSwapTips")]
	[System.Serializable]
	public class PBSwapTips
	{
		[ProtoBuf.ProtoMember(1, Name = @"tips", DataFormat = ProtoBuf.DataFormat.Default)]
		[XmlElement(@"tips", Order = 1)]
		public List<PBSwapTipInfo> tips = new List<PBSwapTipInfo>();
		[ProtoBuf.ProtoMember(2, Name = @"forms", DataFormat = ProtoBuf.DataFormat.Default)]
		[XmlElement(@"forms", Order = 2)]
		public List<PBSwapMatchForm> forms = new List<PBSwapMatchForm>();
		[ProtoBuf.ProtoMember(3, Name = @"bonus_combines", DataFormat = ProtoBuf.DataFormat.Default)]
		[XmlElement(@"bonus_combines", Order = 3)]
		public List<PBSwapMatchBonus> bonus_combines = new List<PBSwapMatchBonus>();
		[ProtoBuf.ProtoMember(4, Name = @"bonus_single", DataFormat = ProtoBuf.DataFormat.Default)]
		[XmlElement(@"bonus_single", Order = 4)]
		public List<PBSwapMatchBonus> bonus_single = new List<PBSwapMatchBonus>();
	}

	/// <summary>
	/// Each field falls back to its own default when absent: KT_None for type, KR_AND for relation,
	/// false for the two flags and 0 for the ints. The class is reused both directly in
	/// PBKiteTargetCell and inside PBKiteTargetConfigs.
	/// </summary>
	[ProtoBuf.ProtoContract(Name = @"PBKiteTargetConfig")]
	[XmlType(TypeName = @"PBKiteTargetConfig")]
	[System.Serializable]
	public class PBKiteTargetConfig
	{
		[ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"type", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(EKiteTargetType.KT_None)]
		[XmlAttribute("type")]
		public EKiteTargetType type = EKiteTargetType.KT_None;
		/// <summary>
		/// Repeated uint values, written one varint per entry under tag 2, and in XML as repeated
		/// chip_ids elements.
		/// </summary>
		[ProtoBuf.ProtoMember(2, Name = @"chip_ids", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[XmlElement(@"chip_ids", Order = 2)]
		public List<uint> chip_ids = new List<uint>();
		[ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"relation", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(EKiteTargetRelation.KR_AND)]
		[XmlAttribute("relation")]
		public EKiteTargetRelation relation = EKiteTargetRelation.KR_AND;
		[ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"no_goal", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue(default(bool))]
		[XmlAttribute("no_goal")]
		public bool no_goal = default(bool);
		[ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"priority", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		[XmlAttribute("priority")]
		public int priority = default(int);
		[ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"distance", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		[XmlAttribute("distance")]
		public int distance = default(int);
		[ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"infection", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue(default(bool))]
		[XmlAttribute("infection")]
		public bool infection = default(bool);
	}

	/// <summary>
	/// Protobuf cannot hold a list of lists directly, so this class wraps one list of configs. That
	/// lets PBKiteTargetConfigsRule.configs_list carry a list of such lists.
	/// </summary>
	[ProtoBuf.ProtoContract(Name = @"PBKiteTargetConfigs")]
	[XmlType(TypeName = @"PBKiteTargetConfigs")]
	[System.Serializable]
	public class PBKiteTargetConfigs
	{
		[ProtoBuf.ProtoMember(1, Name = @"configs", DataFormat = ProtoBuf.DataFormat.Default)]
		[XmlElement(@"configs", Order = 1)]
		public List<PBKiteTargetConfig> configs = new List<PBKiteTargetConfig>();
	}

	/// <summary>
	/// This is one level of the tree: configs_list holds groups of configs, and weight sits beside
	/// them as an unsigned value that is 0 when absent.
	/// </summary>
	[ProtoBuf.ProtoContract(Name = @"PBKiteTargetConfigsRule")]
	[XmlType(TypeName = @"PBKiteTargetConfigsRule")]
	[System.Serializable]
	public class PBKiteTargetConfigsRule
	{
		[ProtoBuf.ProtoMember(1, Name = @"configs_list", DataFormat = ProtoBuf.DataFormat.Default)]
		[XmlElement(@"configs_list", Order = 1)]
		public List<PBKiteTargetConfigs> configs_list = new List<PBKiteTargetConfigs>();
		[ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"weight", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(0L)]
		[XmlAttribute("weight")]
		public uint weight = default(uint);
	}

	/// <summary>
	/// This class pairs a list of chip ids with an unsigned weight that is 0 when absent. It has
	/// the same two-field shape as the rule above, but holds ids instead of configs.
	/// </summary>
	[ProtoBuf.ProtoContract(Name = @"PBKiteTargetGoalGroup")]
	[XmlType(TypeName = @"PBKiteTargetGoalGroup")]
	[System.Serializable]
	public class PBKiteTargetGoalGroup
	{
		[ProtoBuf.ProtoMember(1, Name = @"chip_ids", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[XmlElement(@"chip_ids", Order = 1)]
		public List<uint> chip_ids = new List<uint>();
		[ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"weight", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(0L)]
		[XmlAttribute("weight")]
		public uint weight = default(uint);
	}

	/// <summary>
	/// This is the top of the nesting: configs_rules leads to configs_list, then to configs, and
	/// finally to PBKiteTargetConfig. goal_groups is a separate list alongside it. Each level is a
	/// nested length-delimited message on the wire.
	/// </summary>
	[ProtoBuf.ProtoContract(Name = @"PBKiteTargetConfigsRules")]
	[XmlType(TypeName = @"PBKiteTargetConfigsRules")]
	[System.Serializable]
	public class PBKiteTargetConfigsRules
	{
		[ProtoBuf.ProtoMember(1, Name = @"configs_rules", DataFormat = ProtoBuf.DataFormat.Default)]
		[XmlElement(@"configs_rules", Order = 1)]
		public List<PBKiteTargetConfigsRule> configs_rules = new List<PBKiteTargetConfigsRule>();
		[ProtoBuf.ProtoMember(2, Name = @"goal_groups", DataFormat = ProtoBuf.DataFormat.Default)]
		[XmlElement(@"goal_groups", Order = 2)]
		public List<PBKiteTargetGoalGroup> goal_groups = new List<PBKiteTargetGoalGroup>();
	}

	/// <summary>
	/// In this class the priority comes first, with tag 1, and the chip id list follows under tag
	/// 2, which is the reverse of the layout in PBKiteTargetGoalGroup.
	/// </summary>
	[ProtoBuf.ProtoContract(Name = @"PBKiteTargetGoal")]
	[XmlType(TypeName = @"PBKiteTargetGoal")]
	[System.Serializable]
	public class PBKiteTargetGoal
	{
		[ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"priority", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(default(int))]
		[XmlAttribute("priority")]
		public int priority = default(int);
		[ProtoBuf.ProtoMember(2, Name = @"chip_ids", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[XmlElement(@"chip_ids", Order = 2)]
		public List<uint> chip_ids = new List<uint>();
	}

	/// <summary>
	/// cell_type defaults to KC_Normal, and the configs list reuses PBKiteTargetConfig, so each
	/// cell carries full config records rather than references to them.
	/// </summary>
	[ProtoBuf.ProtoContract(Name = @"PBKiteTargetCell")]
	[XmlType(TypeName = @"PBKiteTargetCell")]
	[System.Serializable]
	public class PBKiteTargetCell
	{
		[ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"cell_type", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
		[DefaultValue(EKiteTargetCellType.KC_Normal)]
		[XmlAttribute("cell_type")]
		public EKiteTargetCellType cell_type = EKiteTargetCellType.KC_Normal;
		[ProtoBuf.ProtoMember(2, Name = @"configs", DataFormat = ProtoBuf.DataFormat.Default)]
		[XmlElement(@"configs", Order = 2)]
		public List<PBKiteTargetConfig> configs = new List<PBKiteTargetConfig>();
	}

	/// <summary>
	/// The goals and cells lists are independent of each other; this class does not tie a goal to a
	/// cell.
	/// </summary>
	[ProtoBuf.ProtoContract(Name = @"PBKiteTargetRule")]
	[XmlType(TypeName = @"PBKiteTargetRule")]
	[System.Serializable]
	public class PBKiteTargetRule
	{
		[ProtoBuf.ProtoMember(1, Name = @"goals", DataFormat = ProtoBuf.DataFormat.Default)]
		[XmlElement(@"goals", Order = 1)]
		public List<PBKiteTargetGoal> goals = new List<PBKiteTargetGoal>();
		[ProtoBuf.ProtoMember(2, Name = @"cells", DataFormat = ProtoBuf.DataFormat.Default)]
		[XmlElement(@"cells", Order = 2)]
		public List<PBKiteTargetCell> cells = new List<PBKiteTargetCell>();
	}

	/// <summary>
	/// id is a string here, unlike the int and uint ids elsewhere in this file, and it defaults to
	/// an empty string.
	/// </summary>
	[ProtoBuf.ProtoContract(Name = @"PBTutorial")]
	[XmlType(TypeName = @"PBTutorial")]
	[System.Serializable]
	public class PBTutorial
	{
		[ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue("")]
		[XmlAttribute("id")]
		public string id = string.Empty;
		[ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"folder", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue("")]
		[XmlAttribute("folder")]
		public string folder = string.Empty;
		[ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"repeat", DataFormat = ProtoBuf.DataFormat.Default)]
		[DefaultValue(default(bool))]
		[XmlAttribute("repeat")]
		public bool repeat = default(bool);
		/// <summary>
		/// Each step is a nested message under tag 4, and in XML a repeated steps element. List
		/// order is kept in both formats.
		/// </summary>
		[ProtoBuf.ProtoMember(4, Name = @"steps", DataFormat = ProtoBuf.DataFormat.Default)]
		[XmlElement(@"steps", Order = 4)]
		public List<PBTutorialSteps> steps = new List<PBTutorialSteps>();
	}

}
