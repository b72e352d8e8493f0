/*
 * Stores a timer pool with an int last_timer_id and a single PBTimerRecord of id, start time and
 * duration, all ints, readable by protobuf-net and XmlSerializer.
 */
using System;
using ProtoBuf;
using System.Xml.Serialization;
using System.ComponentModel;

namespace SelbeRix.Config
{
    [Serializable, ProtoContract(Name = @"PBTimerPool")]
    [XmlTypeAttribute(TypeName="PBTimerPool")]
    public class PBTimerPool {
        [ProtoMember(1)]
        [DefaultValue(0)]
        [XmlAttribute("last_timer_id")]
        public int last_timer_id = 0;

        /// <summary>
        /// A single nested record, not a list. It is null by default and is then written in neither
        /// format.
        /// </summary>
        [ProtoMember(2)]
        [DefaultValue(null)]
        [XmlElement("timers", Order = 2)]
        public PBTimerRecord timers = null;

    }

    [Serializable, ProtoContract(Name = @"PBTimerRecord")]
    [XmlTypeAttribute(TypeName="PBTimerRecord")]
    public class PBTimerRecord {
        [ProtoMember(1)]
        [DefaultValue(0)]
        [XmlAttribute("timer_id")]
        public int timer_id = 0;

        /// <summary>
        /// start_time and duration are plain ints whose units are not fixed by this code, so every
        /// reader and writer must agree on them.
        /// </summary>
        [ProtoMember(2)]
        [DefaultValue(0)]
        [XmlAttribute("start_time")]
        public int start_time = 0;

        [ProtoMember(3)]
        [DefaultValue(0)]
        [XmlAttribute("duration")]
        public int duration = 0;

    }
}
