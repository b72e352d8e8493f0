/*
 * Defines booster data contracts shared by protobuf-net and XmlSerializer. PBLevelBoosters holds a
 * repeated list of products, while PBBoostersItem and PBBoostersItems are flat records of scalar
 * attributes. Numeric fields use varint encoding. Values equal to their DefaultValue are omitted
 * from both formats and read back as the field initializer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [global::System.Serializable, ProtoContract(Name = @"PBLevelBoosters")]
    [XmlType(TypeName = "PBLevelBoosters")]
    public class PBLevelBoosters
    {

        /// <summary>
        /// Each product is written as its own field-1 entry and, in XML, as a sibling front element
        /// with no wrapper; an empty list writes nothing and reads back as an empty list rather
        /// than null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"front", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [XmlElement("front", Order = 1)]
        public List<PBBoostersProduct> front = new List<PBBoostersProduct>();

    }

    [global::System.Serializable, ProtoContract(Name = @"PBBoostersItem")]
    [XmlType(TypeName = "PBBoostersItem")]
    public class PBBoostersItem
    {

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(uint))]
        [XmlAttribute("id")]
        public uint id;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(EBoostersType))]
        [XmlAttribute("type")]
        public EBoostersType type;

        /// <summary>
        /// Signed but varint-encoded, so a negative chip_id such as -1 takes ten bytes on the wire,
        /// while 0 equals the default and is not written at all.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"chip_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        [XmlAttribute("chip_id")]
        public int chip_id;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"icon", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
        [XmlAttribute("icon")]
        public string icon = string.Empty;

    }

    [global::System.Serializable, ProtoContract(Name = @"PBBoostersItems")]
    [XmlType(TypeName = "PBBoostersItems")]
    public class PBBoostersItems
    {

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"item_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(uint))]
        [XmlAttribute("item_id")]
        public uint item_id;

        /// <summary>
        /// A number of 0 is omitted, so a stored entry cannot distinguish an explicit zero from a
        /// missing value.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"number", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        [XmlAttribute("number")]
        public int number;

    }
}
