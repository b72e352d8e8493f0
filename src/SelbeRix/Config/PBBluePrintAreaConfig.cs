/*
 * Describes one blueprint area as plain public fields that protobuf-net and XmlSerializer can both
 * read and write: two int ids, four text fields and a list of item ids. Each scalar has a
 * DefaultValue that matches its initializer (0 or ""). A value equal to that default is left out
 * of both the protobuf stream and the XML attributes, and on reading it comes back unchanged.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
                  namespace SelbeRix.Config {
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBBluePrintAreaConfig")]
    [XmlTypeAttribute(TypeName="PBBluePrintAreaConfig")]
    

    public class PBBluePrintAreaConfig {
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(0)]
        [XmlAttribute("id")]
        public int id;

        /// <summary>
        /// Wire tag 4 even though it is declared second. protobuf-net matches fields by the number
        /// in ProtoMember, so reordering declarations does no harm, but changing a number breaks
        /// data already stored.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"focusId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(0)]
        [XmlAttribute("focusId")]
        public int focusId;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"areaName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("areaName")]
        public string areaName = string.Empty;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"texName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("texName")]
        public string texName = string.Empty;

        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"celebratePhotoPath", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("celebratePhotoPath")]
        public string celebratePhotoPath = string.Empty;

        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"celebrateWord", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("celebrateWord")]
        public string celebrateWord = string.Empty;

        /// <summary>
        /// An empty list writes nothing. In XML each id becomes its own itemIds element with no
        /// wrapper. In protobuf, values read are appended to the list the initializer created.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, Name = @"itemIds", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [XmlElement("itemIds", Order = 5)]
        public global::System.Collections.Generic.List<int> itemIds = new global::System.Collections.Generic.List<int>();
    }
}
