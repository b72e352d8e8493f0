/*
 * Groups a uint reward id with one PBPackedItem in item and any number more in items, for
 * protobuf-net and XmlSerializer. item starts null and is written only when set. items starts
 * empty and writes one nested entry per element.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
                  namespace SelbeRix.Config {
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBRewardSheet")]
    [XmlTypeAttribute(TypeName="PBRewardSheet")]
    

    public class PBRewardSheet {
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"reward_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(0L)]
        [XmlAttribute("reward_id")]
        public uint reward_id;

        /// <summary>
        /// Null by default and after reading data that lacks tag 2, so code using a sheet must
        /// handle a missing single item.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"item", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        [XmlElement("item", Order = 2)]
        public global::SelbeRix.Config.PBPackedItem item;

        [global::ProtoBuf.ProtoMember(3, Name = @"items", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [XmlElement("items", Order = 3)]
        public global::System.Collections.Generic.List<global::SelbeRix.Config.PBPackedItem> items = new global::System.Collections.Generic.List<global::SelbeRix.Config.PBPackedItem>();

    }
}
