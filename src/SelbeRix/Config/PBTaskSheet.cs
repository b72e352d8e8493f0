/*
 * Defines a task library and its records. PBTaskSheetLib holds four lists of PBTaskSheet:
 * milestones, quests, stories and achievements. Each PBTaskSheet carries titles, ids linking to
 * parent, next and opened tasks, an ordered list of PBTaskStep entries and reward settings. All
 * three classes serialize through protobuf-net and XmlSerializer. GetStepSpendType reads a step's
 * event code, falls back to the sheet's own code when the step leaves it at Event_None, and maps
 * it to a currency type.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.Xml.Serialization;
using System.ComponentModel;

namespace SelbeRix.Config
{
    [Serializable, ProtoContract(Name = @"PBTaskSheetLib")]
    [XmlTypeAttribute(TypeName="PBTaskSheetLib")]
    public class PBTaskSheetLib {
        /// <summary>
        /// All four lists share the PBTaskSheet type, so a sheet's category is kept only by which
        /// list it is stored in.
        /// </summary>
        [ProtoMember(1, Name = @"milestones", DataFormat = DataFormat.Default)]
        [XmlElement("milestones", Order = 1)]
        public List<PBTaskSheet> milestones = new List<PBTaskSheet>();

        [ProtoMember(2, Name = @"quests", DataFormat = DataFormat.Default)]
        [XmlElement("quests", Order = 2)]
        public List<PBTaskSheet> quests = new List<PBTaskSheet>();

        [ProtoMember(3, Name = @"stories", DataFormat = DataFormat.Default)]
        [XmlElement("stories", Order = 3)]
        public List<PBTaskSheet> stories = new List<PBTaskSheet>();

        [ProtoMember(4, Name = @"achievements", DataFormat = DataFormat.Default)]
        [XmlElement("achievements", Order = 4)]
        public List<PBTaskSheet> achievements = new List<PBTaskSheet>();

    }

    [Serializable, ProtoContract(Name = @"PBTaskSheet")]
    [XmlTypeAttribute(TypeName="PBTaskSheet")]
    public class PBTaskSheet {
        [ProtoMember(3)]
        [DefaultValue("")]
        [XmlAttribute("task_title")]
        public string task_title = string.Empty;

        [ProtoMember(4)]
        [DefaultValue("")]
        [XmlAttribute("task_desc")]
        public string task_desc = string.Empty;

        /// <summary>
        /// Starts at 1 to match its DefaultValue, so a stored 1 is omitted and reads back as 1.
        /// Changing only one of the two would make omitted values load wrong.
        /// </summary>
        [ProtoMember(5)]
        [DefaultValue(1)]
        [XmlAttribute("active_num")]
        public int active_num = 1;

        [ProtoMember(1)]
        [DefaultValue(0)]
        [XmlAttribute("task_id")]
        public int task_id = 0;

        [ProtoMember(2)]
        [DefaultValue(ETaskType.Task_None)]
        [XmlAttribute("task_type")]
        public ETaskType task_type;

        /// <summary>
        /// These ids and next_task_id are repeated ints written one entry per value. Nothing in
        /// this class checks that they match any sheet's task_id.
        /// </summary>
        [ProtoMember(12, Name = @"open_task_id")]
        [XmlElement("open_task_id", Order = 12)]
        public List<int> open_task_id = new List<int>();

        [ProtoMember(11, Name = @"sub_steps", DataFormat = DataFormat.Default)]
        [XmlElement("sub_steps", Order = 11)]
        public List<PBTaskStep> sub_steps = new List<PBTaskStep>();

        [ProtoMember(7)]
        [DefaultValue(0)]
        [XmlAttribute("parent_task_id")]
        public int parent_task_id = 0;

        [ProtoMember(8, Name = @"next_task_id")]
        [XmlElement("next_task_id", Order = 8)]
        public List<int> next_task_id = new List<int>();

        [ProtoMember(9)]
        [DefaultValue(ETriggerEvent.Event_None)]
        [XmlAttribute("event_code")]
        public ETriggerEvent event_code = ETriggerEvent.Event_None;

        [ProtoMember(10)]
        [DefaultValue(EItemType.Item_None)]
        [XmlAttribute("reward_type")]
        public EItemType reward_type;

        [ProtoMember(13)]
        [DefaultValue("")]
        [XmlAttribute("task_icon")]
        public string task_icon = string.Empty;

        [ProtoMember(14)]
        [DefaultValue(false)]
        [XmlAttribute("auto_run")]
        public bool auto_run = false;

        [ProtoMember(15)]
        [DefaultValue("")]
        [XmlAttribute("blueprint_area_id")]
        public string blueprint_area_id = string.Empty;//蓝图区域id

        /// <summary>
        /// This field and the five booster fields below have no ProtoMember, so protobuf-net
        /// ignores them and they are kept only in XML. Their Order values 16 to 21 continue the
        /// element numbering after sub_steps and open_task_id.
        /// </summary>
        [XmlElement("m_bRewardChest", Order = 16)]
        public bool m_bRewardChest = false;

        [XmlElement("m_bRewardBoosters", Order = 17)]
        public bool m_bRewardBoosters = false;

        [XmlElement("m_BoosterId1", Order = 18)]
        public int m_BoosterId1;

        [XmlElement("m_BoosterCount1", Order = 19)]
        public int m_BoosterCount1 = 0;

        [XmlElement("m_BoosterId2", Order = 20)]
        public int m_BoosterId2;
    
        [XmlElement("m_BoosterCount2", Order = 21)]
        public int m_BoosterCount2 = 0;

        public string GetTaskTitle() {
            return task_title;
        }

        /// <summary>
        /// Returns Currency_None for an index outside sub_steps, such as -1 or Count. Otherwise a
        /// step whose event_code is Event_None takes the sheet's event_code, and only
        /// Event_SpendStar maps to Currency_Task. Example: if step 0 has Event_None and the sheet
        /// has Event_SpendStar, the result is Currency_Task. If step 0 had any other code, the
        /// sheet's code would be ignored and the result would be Currency_None.
        /// </summary>
        public ECurrencyXType GetStepSpendType(int stepIndex) {
            if((stepIndex < 0) || (stepIndex >= sub_steps.Count)) return ECurrencyXType.Currency_None;
            PBTaskStep pbTaskStep = sub_steps[stepIndex];
            ETriggerEvent ev = pbTaskStep.event_code;
            if(ev == ETriggerEvent.Event_None) ev = this.event_code;
            switch(ev)
            {
                case ETriggerEvent.Event_SpendStar:
                    return ECurrencyXType.Currency_Task;
                default:
                    break;
            }
            return ECurrencyXType.Currency_None;
        }

    }

    /// <summary>
    /// One step of a task: display text, an event count, a reward given as a type and number and
    /// optionally as a PBPackedItem, a sub task id, and its own event code, which GetStepSpendType
    /// prefers over the parent sheet's.
    /// </summary>
    [Serializable, ProtoContract(Name = @"PBTaskStep")]
    [XmlTypeAttribute(TypeName="PBTaskStep")]
    public class PBTaskStep {
        [ProtoMember(1)]
        [DefaultValue("")]
        [XmlAttribute("step_title")]
        public string step_title = string.Empty;

        [ProtoMember(2)]
        [DefaultValue("")]
        [XmlAttribute("step_desc")]
        public string step_desc = string.Empty;

        [ProtoMember(3)]
        [DefaultValue(0)]
        [XmlAttribute("event_num")]
        public int event_num = 0;

        [ProtoMember(4)]
        [DefaultValue(EItemType.Item_None)]
        [XmlAttribute("reward_type")]
        public EItemType reward_type;

        [ProtoMember(5)]
        [DefaultValue(0)]
        [XmlAttribute("reward_num")]
        public int reward_num = 0;

        /// <summary>
        /// Starts null and is written only when set. Readers must expect no packed reward even when
        /// reward_type or reward_num are filled.
        /// </summary>
        [ProtoMember(6)]
        [DefaultValue(null)]
        [XmlElement("reward", Order = 6)]
        public PBPackedItem reward = null;

        [ProtoMember(7)]
        [DefaultValue(0)]
        [XmlAttribute("sub_task_id")]
        public int sub_task_id = 0;

        /// <summary>
        /// This is tag 9, and no member uses tag 8. When left at Event_None, GetStepSpendType uses
        /// the owning sheet's code instead.
        /// </summary>
        [ProtoMember(9)]
        [DefaultValue(ETriggerEvent.Event_None)]
        [XmlAttribute("event_code")]
        public ETriggerEvent event_code;
    }
}
