/*
 * Holds localized text. A PBLocalisedLanguage carries a type string and a list of
 * PBLanguageContent entries, each pairing a lan_id with its content string. Both classes are read
 * and written through protobuf-net and XmlSerializer. Every string starts as "" and equals its
 * DefaultValue when empty, so empty strings are left out on writing and come back as "" on
 * reading.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;  // DefaultValueAttribute 
using ProtoBuf;

namespace SelbeRix.Config
{
    [global::ProtoBuf.ProtoContract(Name=@"PBLocalisedLanguage")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBLocalisedLanguage")]
    [global::System.Serializable]
    public class PBLocalisedLanguage
    {
        public PBLocalisedLanguage() {}

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public string type = "";

        /// <summary>
        /// Nothing here keeps lan_id values unique. Duplicate entries are kept in list order, and
        /// each becomes its own lanCon element in XML.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name=@"lanCon", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.Xml.Serialization.XmlElement("lanCon", Order = 2)]
        public global::System.Collections.Generic.List<PBLanguageContent> lanCon = new global::System.Collections.Generic.List<PBLanguageContent>();
  
    }

    [global::ProtoBuf.ProtoContract(Name=@"PBLanguageContent")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBLanguageContent")]
    [global::System.Serializable]
    public class PBLanguageContent
    {
        public PBLanguageContent() {}

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"lan_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        [System.Xml.Serialization.XmlAttributeAttribute("lan_id")]
        public string lan_id = "";

        /// <summary>
        /// An empty content is not written in either format, so after a round trip it reads back as
        /// "" rather than null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"content", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        [System.Xml.Serialization.XmlAttributeAttribute("content")]
        public string content = "";
    }
}
