/*
 * Holds editor preferences that round-trip through both protobuf-net and XmlSerializer. Each field
 * is a scalar written as a protobuf field and an XML attribute. A value equal to its DefaultValue
 * is left out of both outputs and reads back as the field initializer.
 */
using System;
using System.ComponentModel;
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [global::System.Serializable, ProtoContract(Name = @"PBEditorSetting")]
    [XmlType(TypeName = "PBEditorSetting")]
    public class PBEditorSetting
    {

        /// <summary>
        /// Tag 2 is declared before tag 1, but protobuf-net writes fields in tag order, so the tag
        /// numbers identify fields in stored data and must not be reassigned.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"enable_tutorial", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(default(bool))]
        [XmlAttribute("enable_tutorial")]
        public bool enable_tutorial;

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"level_data_path", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
        [XmlAttribute("level_data_path")]
        public string level_data_path = string.Empty;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"last_edit_folder", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
        [XmlAttribute("last_edit_folder")]
        public string last_edit_folder = string.Empty;

    }


}
