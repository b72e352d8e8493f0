/*
 * Describes saved player state and related task, booster, level and balance records as data
 * contracts read and written by protobuf-net and XmlSerializer. PBPlayerProfile is the root: it
 * nests PBBoosterBag, PBPlayerTaskData and PBPlayerBalance as single sub-messages and holds
 * repeated lists of map, building and event records. PBNewbiesConfig embeds a complete profile
 * alongside two id lists. PBPlayerTaskData groups PBTaskRecord lists, and each PBTaskRecord can
 * carry one PBTaskStepRecord. Scalars equal to their DefaultValue are omitted from both formats
 * and come back as the field initializer, so DefaultValue and initializer must agree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [global::System.Serializable, ProtoContract(Name = @"PBTaskRecord")]
    [XmlType(TypeName = "PBTaskRecord")]
    public class PBTaskRecord
    {

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"task_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        [XmlAttribute("task_id")]
        public int task_id;

        /// <summary>
        /// Tag 7 sits between tags 1 and 2 in declaration order; protobuf-net orders output by tag,
        /// so the numbers, not the position here, identify the field in stored data. Enums are
        /// written as their underlying integer, and the zero value is never written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"task_state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(ETaskXState))]
        [XmlAttribute("task_state")]
        public ETaskXState task_state;

        /// <summary>
        /// A value of 0 is the default and is not written, so a stored record cannot tell an
        /// explicit 0 from an absent parent; a negative id costs ten bytes as a two's-complement
        /// varint.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"parent_task_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        [XmlAttribute("parent_task_id")]
        public int parent_task_id;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"active_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        [XmlAttribute("active_count")]
        public int active_count;

        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"done_step", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        [XmlAttribute("done_step")]
        public int done_step;

        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"total_step", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        [XmlAttribute("total_step")]
        public int total_step;

        /// <summary>
        /// Null by default and omitted when null; a record read without tag 10 keeps current_step
        /// null, so readers must check it before dereferencing.
        /// </summary>
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"current_step", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(null)]
        [XmlElement("current_step", Order = 10)]
        public PBTaskStepRecord current_step;

        /// <summary>
        /// Each id is written as its own tag-4 occurrence rather than packed, and in XML as a
        /// sibling done_pre_task element. Both serializers add read items into the list the
        /// initializer creates, so that initializer must stay empty.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"done_pre_task", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [XmlElement("done_pre_task", Order = 4)]
        public List<int> done_pre_task = new List<int>();

    }

    [global::System.Serializable, ProtoContract(Name = @"PBTaskStepRecord")]
    [XmlType(TypeName = "PBTaskStepRecord")]
    public class PBTaskStepRecord
    {

        /// <summary>
        /// The enum member with value 0 equals default(ETaskStepState) and is never written; any
        /// other state is stored as its integer value.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"step_state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(ETaskStepState))]
        [XmlAttribute("step_state")]
        public ETaskStepState step_state;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"event_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(ETriggerEvent))]
        [XmlAttribute("event_code")]
        public ETriggerEvent event_code;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"event_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        [XmlAttribute("event_count")]
        public int event_count;

        /// <summary>
        /// Zero is omitted like every other int default here, so a step with no timer writes no tag
        /// 5.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"wating_timer_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        [XmlAttribute("wating_timer_id")]
        public int wating_timer_id;

        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"spent_money", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        [XmlAttribute("spent_money")]
        public int spent_money;

    }

    [global::System.Serializable, ProtoContract(Name = @"PBNewbiesConfig")]
    [XmlType(TypeName = "PBNewbiesConfig")]
    public class PBNewbiesConfig
    {

        /// <summary>
        /// Carries an entire PBPlayerProfile as a nested message, including its own balance
        /// defaults; when null it is omitted and reads back null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"newbie_profile", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(null)]
        [XmlElement("newbie_profile", Order = 1)]
        public PBPlayerProfile newbie_profile;

        /// <summary>
        /// Plain id lists with no uniqueness check; duplicates and order survive a round trip
        /// unchanged.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"newbie_task_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [XmlElement("newbie_task_id", Order = 2)]
        public List<int> newbie_task_id = new List<int>();

        [global::ProtoBuf.ProtoMember(3, Name = @"newbie_mail_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [XmlElement("newbie_mail_id", Order = 3)]
        public List<int> newbie_mail_id = new List<int>();

    }

    /// <summary>
    /// Root of the saved player state. Tags run from 1 to 25 with 9 unused and are interleaved in
    /// declaration order; a new member needs a tag and an XML Order that no other member uses.
    /// </summary>
    [global::System.Serializable, ProtoContract(Name = @"PBPlayerProfile")]
    [XmlType(TypeName = "PBPlayerProfile")]
    public class PBPlayerProfile
    {

        /// <summary>
        /// Optional sub-message: a profile without an account writes no tag 1 and reads back with
        /// account null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"account", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(null)]
        [XmlElement("account", Order = 1)]
        public PBUserAccount account;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"flag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        [XmlAttribute("flag")]
        public int flag;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"current_level_no", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        [XmlAttribute("current_level_no")]
        public int current_level_no;

        /// <summary>
        /// Tags 21–23 are declared between tags 3 and 4; each count is omitted when 0, so a new
        /// profile writes none of them.
        /// </summary>
        [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name = @"star1_level_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        [XmlAttribute("star1_level_count")]
        public int star1_level_count;

        [global::ProtoBuf.ProtoMember(22, IsRequired = false, Name = @"star2_level_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        [XmlAttribute("star2_level_count")]
        public int star2_level_count;

        [global::ProtoBuf.ProtoMember(23, IsRequired = false, Name = @"star3_level_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        [XmlAttribute("star3_level_count")]
        public int star3_level_count;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"booster_bag", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(null)]
        [XmlElement("booster_bag", Order = 4)]
        public PBBoosterBag booster_bag;

        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"task_data", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(null)]
        [XmlElement("task_data", Order = 5)]
        public PBPlayerTaskData task_data;

        /// <summary>
        /// When null, the whole balance is omitted and stays null on read; when present,
        /// PBPlayerBalance's own non-zero defaults apply to any of its fields missing from the
        /// data.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"balance", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(null)]
        [XmlElement("balance", Order = 6)]
        public PBPlayerBalance balance;

        [global::ProtoBuf.ProtoMember(24, IsRequired = false, Name = @"has_chest", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(default(bool))]
        [XmlAttribute("has_chest")]
        public bool has_chest;

        /// <summary>
        /// An empty name equals DefaultValue("") and is left out of both formats, reading back as
        /// string.Empty rather than null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name = @"player_name", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
        [XmlAttribute("player_name")]
        public string player_name = string.Empty;

        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"cur_map_id", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
        [XmlAttribute("cur_map_id")]
        public string cur_map_id = string.Empty;

        [global::ProtoBuf.ProtoMember(25, IsRequired = false, Name = @"map_cache_timestamp", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
        [XmlAttribute("map_cache_timestamp")]
        public string map_cache_timestamp = string.Empty;

        /// <summary>
        /// XmlSerializer requires an Order on every element member once any member has one, so a
        /// new list or sub-message here also needs an Order. The Order values in this class equal
        /// the protobuf tags.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, Name = @"building_datas", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [XmlElement("building_datas", Order = 8)]
        public List<PBBuildingData> building_datas = new List<PBBuildingData>();

        [global::ProtoBuf.ProtoMember(10, Name = @"character_datas", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [XmlElement("character_datas", Order = 10)]
        public List<PBCharacterData> character_datas = new List<PBCharacterData>();

        [global::ProtoBuf.ProtoMember(11, Name = @"evt_datas", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [XmlElement("evt_datas", Order = 11)]
        public List<PBPlayerEventData> evt_datas = new List<PBPlayerEventData>();

        [global::ProtoBuf.ProtoMember(12, Name = @"completed_actions", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [XmlElement("completed_actions", Order = 12)]
        public List<int> completed_actions = new List<int>();

        [global::ProtoBuf.ProtoMember(13, Name = @"map_status", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [XmlElement("map_status", Order = 13)]
        public List<PBMapGridStatusData> map_status = new List<PBMapGridStatusData>();

        /// <summary>
        /// Same element type as map_status but a separate tag 19 and XML element name, so entries
        /// from the two lists never mix when read back.
        /// </summary>
        [global::ProtoBuf.ProtoMember(19, Name = @"unsaved_map_status", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [XmlElement("unsaved_map_status", Order = 19)]
        public List<PBMapGridStatusData> unsaved_map_status = new List<PBMapGridStatusData>();

        [global::ProtoBuf.ProtoMember(14, Name = @"permit_datas", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [XmlElement("permit_datas", Order = 14)]
        public List<PBPermitData> permit_datas = new List<PBPermitData>();

        [global::ProtoBuf.ProtoMember(15, Name = @"public_datas", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [XmlElement("public_datas", Order = 15)]
        public List<PBPublicAreaData> public_datas = new List<PBPublicAreaData>();

        [global::ProtoBuf.ProtoMember(16, Name = @"bluePrint_datas", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [XmlElement("bluePrint_datas", Order = 16)]
        public List<PBBluePrintData> bluePrint_datas = new List<PBBluePrintData>();

        [global::ProtoBuf.ProtoMember(17, Name = @"road_datas", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [XmlElement("road_datas", Order = 17)]
        public List<PBRoadData> road_datas = new List<PBRoadData>();

        /// <summary>
        /// Tag 18 is declared after tag 17 but read and written independently of it; an empty
        /// string is omitted like the other string fields.
        /// </summary>
        [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name = @"cur_ver_id", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
        [XmlAttribute("cur_ver_id")]
        public string cur_ver_id = string.Empty;

    }

    /// <summary>
    /// Four lists of the same PBTaskRecord type, kept apart only by tag and XML element name;
    /// moving a record to another list changes which category it reads back in.
    /// </summary>
    [global::System.Serializable, ProtoContract(Name = @"PBPlayerTaskData")]
    [XmlType(TypeName = "PBPlayerTaskData")]
    public class PBPlayerTaskData
    {

        [global::ProtoBuf.ProtoMember(1, Name = @"milestones", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [XmlElement("milestones", Order = 1)]
        public List<PBTaskRecord> milestones = new List<PBTaskRecord>();

        [global::ProtoBuf.ProtoMember(2, Name = @"quests", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [XmlElement("quests", Order = 2)]
        public List<PBTaskRecord> quests = new List<PBTaskRecord>();

        [global::ProtoBuf.ProtoMember(3, Name = @"stories", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [XmlElement("stories", Order = 3)]
        public List<PBTaskRecord> stories = new List<PBTaskRecord>();

        [global::ProtoBuf.ProtoMember(4, Name = @"achievements", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [XmlElement("achievements", Order = 4)]
        public List<PBTaskRecord> achievements = new List<PBTaskRecord>();

    }

    [global::System.Serializable, ProtoContract(Name = @"PBBoosterBag")]
    [XmlType(TypeName = "PBBoosterBag")]
    public class PBBoosterBag
    {

        /// <summary>
        /// An empty bag writes as a zero-length message, which still makes booster_bag non-null on
        /// read, unlike a bag left null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"boosters", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [XmlElement("boosters", Order = 1)]
        public List<PBBoosterData> boosters = new List<PBBoosterData>();

    }

    [global::System.Serializable, ProtoContract(Name = @"PBBoosterData")]
    [XmlType(TypeName = "PBBoosterData")]
    public class PBBoosterData
    {

        /// <summary>
        /// An unsigned varint with no sign: quantity 300 takes two bytes, 0 is omitted, and
        /// negative counts cannot be represented.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"booster_product_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(uint))]
        [XmlAttribute("booster_product_id")]
        public uint booster_product_id;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"quantity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(uint))]
        [XmlAttribute("quantity")]
        public uint quantity;

    }

    [global::System.Serializable, ProtoContract(Name = @"PBLevelRecord")]
    [XmlType(TypeName = "PBLevelRecord")]
    public class PBLevelRecord
    {

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"level_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(uint))]
        [XmlAttribute("level_id")]
        public uint level_id;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"level_no", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(uint))]
        [XmlAttribute("level_no")]
        public uint level_no;

        /// <summary>
        /// Each seed is a separate tag-3 varint entry; list order is kept on read, so index
        /// positions stay meaningful.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"used_seed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [XmlElement("used_seed", Order = 3)]
        public List<uint> used_seed = new List<uint>();

    }

    /// <summary>
    /// PBLevelReplay has the same tags and field types as PBLevelRecord, so protobuf bytes written
    /// from one parse as the other.
    /// </summary>
    [global::System.Serializable, ProtoContract(Name = @"PBLevelReplay")]
    [XmlType(TypeName = "PBLevelReplay")]
    public class PBLevelReplay
    {

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"level_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(uint))]
        [XmlAttribute("level_id")]
        public uint level_id;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"level_no", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(uint))]
        [XmlAttribute("level_no")]
        public uint level_no;

        [global::ProtoBuf.ProtoMember(3, Name = @"used_seed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [XmlElement("used_seed", Order = 3)]
        public List<uint> used_seed = new List<uint>();

    }

    /// <summary>
    /// Unlike most records here, the defaults are non-zero: heart 8, star 888, gold_coin 8888.
    /// Heart 8 writes nothing, heart 7 writes key byte 0x08 then value 0x07, and heart 0 is written
    /// explicitly because it differs from 8.
    /// </summary>
    [global::System.Serializable, ProtoContract(Name = @"PBPlayerBalance")]
    [XmlType(TypeName = "PBPlayerBalance")]
    public class PBPlayerBalance
    {

        /// <summary>
        /// DefaultValue(8) must stay equal to the initializer 8. If only one changed, a value equal
        /// to DefaultValue would be skipped on write and replaced by the initializer on read,
        /// silently altering it.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"heart", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(8)]
        [XmlAttribute("heart")]
        public int heart = 8;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"star", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(888)]
        [XmlAttribute("star")]
        public int star = 888;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"gold_coin", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(8888)]
        [XmlAttribute("gold_coin")]
        public int gold_coin = 8888;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"dye", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        [XmlAttribute("dye")]
        public int dye;

        /// <summary>
        /// A long varint: 0 is omitted and other values are stored as written, with no unit or
        /// clock conversion applied here.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"lives_cd_timepoint", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(long))]
        [XmlAttribute("lives_cd_timepoint")]
        public long lives_cd_timepoint;

    }

    /// <summary>
    /// With evt_type 0 and both parameters 0, nothing inside is written, but the entry still
    /// occupies one element of evt_datas as an empty message.
    /// </summary>
    [global::System.Serializable, ProtoContract(Name = @"PBPlayerEventData")]
    [XmlType(TypeName = "PBPlayerEventData")]
    public class PBPlayerEventData
    {

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"evt_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(EPlayerEventType))]
        [XmlAttribute("evt_type")]
        public EPlayerEventType evt_type;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"int_param1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        [XmlAttribute("int_param1")]
        public int int_param1;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"int_param2", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        [XmlAttribute("int_param2")]
        public int int_param2;

    }
}
