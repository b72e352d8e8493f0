/*
 * Holds remote endpoint settings for the login, bi and logic services as data contracts shared by
 * protobuf-net and XmlSerializer. PBServerConfig nests three PBServerRemoteEndConfig messages,
 * each a url string and an integer port.
 */
using System;
using System.ComponentModel;
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    [global::System.Serializable, ProtoContract(Name = @"PBServerConfig")]
    [XmlType(TypeName = "PBServerConfig")]
    public class PBServerConfig
    {

        /// <summary>
        /// Each endpoint is optional: a null entry is not written and reads back null, so callers
        /// must check it before reading url or port.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"login_srv", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(null)]
        [XmlElement("login_srv", Order = 1)]
        public PBServerRemoteEndConfig login_srv;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"bi_srv", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(null)]
        [XmlElement("bi_srv", Order = 2)]
        public PBServerRemoteEndConfig bi_srv;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"logic_srv", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(null)]
        [XmlElement("logic_srv", Order = 3)]
        public PBServerRemoteEndConfig logic_srv;

    }

    [global::System.Serializable, ProtoContract(Name = @"PBServerRemoteEndConfig")]
    [XmlType(TypeName = "PBServerRemoteEndConfig")]
    public class PBServerRemoteEndConfig
    {

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"url", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
        [XmlAttribute("url")]
        public string url = string.Empty;

        /// <summary>
        /// Port 0 equals the default and is omitted, so an absent port and an explicit 0 read back
        /// the same; no range check is applied.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"port", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
        [XmlAttribute("port")]
        public int port;

    }
}
