/*
 * Describes one permit with an int id, an area name, three texture names (first, second and deed)
 * and intro text. Each field is a protobuf-net member numbered 1 to 6 in declaration order and an
 * XML attribute of the same name. Strings begin as "" and the id as 0, matching each DefaultValue,
 * so unset fields are dropped when written and come back unchanged when read.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
                  namespace SelbeRix.Config {
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBPermit")]
    [XmlTypeAttribute(TypeName="PBPermit")]
    

    public class PBPermit {
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(0)]
        [XmlAttribute("id")]
        public int id;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"areaName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("areaName")]
        public string areaName = string.Empty;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"firstTex", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("firstTex")]
        public string firstTex = string.Empty;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"secondTex", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("secondTex")]
        public string secondTex = string.Empty;

        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"intro", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("intro")]
        public string intro = string.Empty;

        /// <summary>
        /// This is the highest tag in use. A further field needs a new number, since reusing one
        /// would load stored values into the wrong member.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"deedTex", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("deedTex")]
        public string deedTex = string.Empty;

    }
}
