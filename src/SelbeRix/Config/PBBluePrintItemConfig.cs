/*
 * Holds one blueprint item record: an int id, a questId and three text fields. protobuf-net reads
 * it by tag number and XmlSerializer reads it as attributes. Zero ints and empty strings equal
 * their DefaultValue and are skipped when written.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
                  namespace SelbeRix.Config {
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBBluePrintItemConfig")]
    [XmlTypeAttribute(TypeName="PBBluePrintItemConfig")]
    

    public class PBBluePrintItemConfig {
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(0)]
        [XmlAttribute("id")]
        public int id;

        /// <summary>
        /// Tag 5 is the highest here, though it is declared second. Tags 2 to 4 belong to the
        /// string fields below, and every tag must stay distinct.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"questId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(0)]
        [XmlAttribute("questId")]
        public int questId;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"iconName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("iconName")]
        public string iconName = string.Empty;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"areaName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("areaName")]
        public string areaName = string.Empty;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"areaDescription", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("areaDescription")]
        public string areaDescription = string.Empty;
    }
}
