/*
 * Carries one character entry: an int id, a run of string fields naming assets, display text and
 * resident UI pieces, and a list of start positions kept as strings. The fields use tags 1 to 13
 * in declaration order. Every string starts as "", so a record that omits a field yields "" rather
 * than null. The same object goes to protobuf through protobuf-net and to XML, where each scalar
 * is an attribute and start_pos is a repeated element.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
                  namespace SelbeRix.Config {
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBCharacter")]
    [XmlTypeAttribute(TypeName="PBCharacter")]
    

    public class PBCharacter {
        /// <summary>
        /// TwosComplement stores the id as a plain varint. Small positive ids take one or two
        /// bytes, while a negative id takes ten.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(0)]
        [XmlAttribute("id")]
        public int id;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"prefab", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("prefab")]
        public string prefab = string.Empty;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"ai_asset", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("ai_asset")]
        public string ai_asset = string.Empty;

        /// <summary>
        /// With no DefaultValue, this list is written only when it has entries. Each string is a
        /// separate tag 4 entry in protobuf and a separate start_pos element in XML, and their
        /// order is kept as read.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"start_pos", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [XmlElement("start_pos", Order = 4)]
        public global::System.Collections.Generic.List<string> start_pos = new global::System.Collections.Generic.List<string>();

        /// <summary>
        /// Setting this to "" is the same as leaving it out. Both serializers treat a value equal
        /// to the DefaultValue as not set, so a reader cannot tell an empty name from a missing
        /// one.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("name")]
        public string name = string.Empty;

        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"head_prefab", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("head_prefab")]
        public string head_prefab = string.Empty;

        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"name_bg", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("name_bg")]
        public string name_bg = string.Empty;

        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"resident_select", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("resident_select")]
        public string resident_select = string.Empty;

        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"resident_head", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("resident_head")]
        public string resident_head = string.Empty;

        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"resident_skill", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("resident_skill")]
        public string resident_skill = string.Empty;

        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"title", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("title")]
        public string title = string.Empty;

        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"intro", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("intro")]
        public string intro = string.Empty;

        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name = @"skillintro", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("skillintro")]
        public string skillintro = string.Empty;

    }
}
