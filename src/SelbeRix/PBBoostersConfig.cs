/*
 * Holds the booster configuration as one message that protobuf-net and XmlSerializer both read and
 * write: a list of item definitions, a list of PBBoostersProduct entries, and three lists of
 * unsigned ids. The ProtoMember tag numbers, not the field order, identify each list on the wire,
 * so they must stay fixed for stored data to keep loading.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SelbeRix
{

    namespace Config
    {
        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBBoostersConfig")]
        [XmlTypeAttribute(TypeName = "PBBoostersConfig")]
        public class PBBoostersConfig
        {
            [global::ProtoBuf.ProtoMember(1, Name = @"items", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [XmlElement("items", Order = 1)]
            public List<PBBoostersItem> items = new List<PBBoostersItem>();

            [global::ProtoBuf.ProtoMember(2, Name = @"products", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [XmlElement("products", Order = 2)]
            public List<PBBoostersProduct> products = new List<PBBoostersProduct>();

            /// <summary>
            /// These three uint lists are plain varints; each list starts empty, so a field missing
            /// from the data reads back as an empty list, never null.
            /// </summary>
            [global::ProtoBuf.ProtoMember(3, Name = @"front", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [XmlElement("front", Order = 3)]
            public List<uint> front = new List<uint>();

            [global::ProtoBuf.ProtoMember(4, Name = @"in_level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [XmlElement("in_level", Order = 4)]
            public List<uint> in_level = new List<uint>();

            [global::ProtoBuf.ProtoMember(5, Name = @"add_step", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [XmlElement("add_step", Order = 5)]
            public List<uint> add_step = new List<uint>();
        }

    }
}
