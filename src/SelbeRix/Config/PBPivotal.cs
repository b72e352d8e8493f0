/*
 * Holds one pivotal record of an id, name, icon, photo and description, stored as protobuf-net
 * members 1 to 5 and as XML attributes of the same names. DefaultValue is named in full through
 * System.ComponentModel. As in the other records, 0 and "" are omitted on write.
 */
using System;
using System.Xml.Serialization;
                  namespace SelbeRix.Config {
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBPivotal")]
    [XmlTypeAttribute(TypeName="PBPivotal")]
    

    public class PBPivotal {
        /// <summary>
        /// An id of 0 is treated as unset by both formats and is not written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(0)]
        [XmlAttribute("id")]
        public int id;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("name")]
        public string name = string.Empty;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"icon", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("icon")]
        public string icon = string.Empty;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"photo", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("photo")]
        public string photo = string.Empty;

        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"description", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("description")]
        public string description = string.Empty;

    }
}
