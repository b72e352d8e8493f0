/*
 * Pairs sub file paths with file paths as a list of PBSubAsset entries serialized by protobuf-net
 * and XmlSerializer. In XML, each pair appears as a flat assets element carrying two attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [global::System.Serializable, ProtoContract(Name = @"PBSubAssetDefine")]
    [XmlType(TypeName = "PBSubAssetDefine")]
    public class PBSubAssetDefine
    {

        /// <summary>
        /// Nothing enforces unique sub_file_path values, so duplicate entries survive a round trip
        /// in their written order.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"assets", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [XmlElement("assets", Order = 1)]
        public List<PBSubAsset> assets = new List<PBSubAsset>();

    }

    [global::System.Serializable, ProtoContract(Name = @"PBSubAsset")]
    [XmlType(TypeName = "PBSubAsset")]
    public class PBSubAsset
    {

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"sub_file_path", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
        [XmlAttribute("sub_file_path")]
        public string sub_file_path = string.Empty;

        /// <summary>
        /// An empty path equals the default and is omitted, reading back as string.Empty rather
        /// than null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"file_path", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
        [XmlAttribute("file_path")]
        public string file_path = string.Empty;

    }
}
