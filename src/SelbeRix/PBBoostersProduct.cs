/*
 * Describes one booster product for protobuf-net and XmlSerializer, with every scalar as an XML
 * attribute and the nested items list as repeated child elements. Fields are declared out of tag
 * order and tags 1 to 12 are all taken, so a new field needs an unused tag and existing tags must
 * not be renumbered. Each optional scalar has a DefaultValue that matches its initializer:
 * protobuf-net omits a value equal to it when writing, and a missing field keeps the initializer
 * when reading, so the two must stay in agreement.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SelbeRix
{

    namespace Config
    {
        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBBoostersProduct")]
        [XmlTypeAttribute(TypeName = "PBBoostersProduct")]
        public class PBBoostersProduct
        {
            [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(uint))]
            [XmlAttribute("id")]

            public uint id = default(uint);

            /// <summary>
            /// price and unlocked_level are signed; changing DataFormat on any field here changes
            /// its wire encoding, so data already encoded would read back differently.
            /// </summary>
            [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"price", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("price")]

            public int price = default(int);

            [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"unlocked_level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("unlocked_level")]

            public int unlocked_level = default(int);

            [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"bind_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(uint))]
            [XmlAttribute("bind_count")]

            public uint bind_count = default(uint);

            [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"init_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(uint))]
            [XmlAttribute("init_count")]

            public uint init_count = default(uint);
            /// <summary>
            /// A false popup is never written, so only true appears in the output; an absent popup
            /// reads as false.
            /// </summary>
            [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"popup", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue(default(bool))]
            [XmlAttribute("popup")]

            public bool popup = default(bool);
            /// <summary>
            /// items holds PBBoostersItems entries, not the PBBoostersItem type used by
            /// PBBoostersConfig; it is the only XML child element and starts empty, so decoding
            /// adds to a non-null list.
            /// </summary>
            [global::ProtoBuf.ProtoMember(2, Name = @"items", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [XmlElement("items", Order = 2)]
            public List<PBBoostersItems> items = new List<PBBoostersItems>();

            /// <summary>
            /// The string fields default to empty: an empty or null string is not written, and a
            /// missing one reads back as an empty string rather than null.
            /// </summary>
            [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue("")]
            [XmlAttribute("name")]

            public string name = "";

            [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"description", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue("")]
            [XmlAttribute("description")]

            public string description = "";

            [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"icon", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue("")]
            [XmlAttribute("icon")]

            public string icon = "";

            [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"icon_lock", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue("")]
            [XmlAttribute("icon_lock")]

            public string icon_lock = "";

            [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"unlock_description", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue("")]
            [XmlAttribute("unlock_description")]

            public string unlock_description = "";
        }

    }
}
