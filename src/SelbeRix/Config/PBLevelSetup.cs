/*
 * Holds the setup for main levels. PBLevelSetupList owns an ordered list of PBLevelSetup records,
 * each holding an index and two strings. Both classes are read and written through protobuf-net
 * tags and XmlSerializer names. Empty strings equal the DefaultValue, so they are left out when
 * written and restored as "" by the initializers rather than null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;  // DefaultValueAttribute 
using ProtoBuf;

namespace SelbeRix.Config
{
    [global::ProtoBuf.ProtoContract(Name=@"PBLevelSetup")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBLevelSetup")]
    [global::System.Serializable]
    public class PBLevelSetup
    {
        public PBLevelSetup() {}

        /// <summary>
        /// idx is stored apart from the entry's position in the list, and nothing here ties the two
        /// together. An idx of 0 equals the DefaultValue and is not written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"idx", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(int))]
        [System.Xml.Serialization.XmlAttributeAttribute("idx")]
        public int idx;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"level_file", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        [System.Xml.Serialization.XmlAttributeAttribute("level_file")]
        public string level_file = "";

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"alias_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        [System.Xml.Serialization.XmlAttributeAttribute("alias_name")]
        public string alias_name = "";
    }

    [global::ProtoBuf.ProtoContract(Name=@"PBLevelSetupList")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PBLevelSetupList")]
    [global::System.Serializable]
    public class PBLevelSetupList
    {
        public PBLevelSetupList() {}
        
        /// <summary>
        /// In XML each entry becomes its own main_levels element with no wrapper. Both serializers
        /// keep the entries in list order, and an empty list writes nothing.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name=@"main_levels", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [System.Xml.Serialization.XmlElement("main_levels", Order = 1)]
        public global::System.Collections.Generic.List<PBLevelSetup> main_levels = new global::System.Collections.Generic.List<PBLevelSetup>();
  
    }
}
