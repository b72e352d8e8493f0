/*
 * Holds several map records for protobuf-net and XmlSerializer: PBRoadManifest with two lists of
 * PBMapRoad, each road being an id plus its grid indices; PBRoadData, which pairs a road id with a
 * name; PBPublicAreaData with an id, milestone, done flag and unlocked trigger ids; and
 * PBBluePrintData with an id, done flag and fill item strings. PBRoadData and PBMapRoad share
 * roadId only by value, and nothing here joins them.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SelbeRix
{
    namespace Config
    {
        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBRoadManifest")]
        [XmlTypeAttribute(TypeName = "PBRoadManifest")]
        public class PBRoadManifest
        {
            /// <summary>
            /// districtRoads and mapRoads use the same PBMapRoad type but separate tags; a road id
            /// may appear in both lists, and nothing here prevents duplicates.
            /// </summary>
            [global::ProtoBuf.ProtoMember(1, Name = @"districtRoads", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [XmlElement("districtRoads", Order = 1)]
            public List<PBMapRoad> districtRoads = new List<PBMapRoad>();

            [global::ProtoBuf.ProtoMember(2, Name = @"mapRoads", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [XmlElement("mapRoads", Order = 2)]
            public List<PBMapRoad> mapRoads = new List<PBMapRoad>();
        }

        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBMapRoad")]
        [XmlTypeAttribute(TypeName = "PBMapRoad")]
        public class PBMapRoad
        {
            [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"roadId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("roadId")]

            public int roadId = default(int);

            /// <summary>
            /// gridIndex keeps its entries in stored order and allows repeats; a road with no
            /// indices writes none and reads back with an empty list.
            /// </summary>
            [global::ProtoBuf.ProtoMember(2, Name = @"gridIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [XmlElement("gridIndex", Order = 2)]
            public List<int> gridIndex = new List<int>();
        }

        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBRoadData")]
        [XmlTypeAttribute(TypeName = "PBRoadData")]
        public class PBRoadData
        {
            [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"roadId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("roadId")]

            public int roadId = default(int);

            [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"roadName", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue("")]
            [XmlAttribute("roadName")]

            public string roadName = "";
        }

        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBPublicAreaData")]
        [XmlTypeAttribute(TypeName = "PBPublicAreaData")]
        public class PBPublicAreaData
        {
            [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("id")]

            public int id = default(int);

            /// <summary>
            /// milestone and done are independent fields; nothing here derives one from the other.
            /// </summary>
            [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"milestone", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("milestone")]

            public int milestone = default(int);

            [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"done", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue(default(bool))]
            [XmlAttribute("done")]

            public bool done = default(bool);

            /// <summary>
            /// unlockedTriggers starts empty, and protobuf-net adds decoded ids to that list, so
            /// merging into an object that already holds ids adds to them instead of replacing
            /// them.
            /// </summary>
            [global::ProtoBuf.ProtoMember(4, Name = @"unlockedTriggers", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [XmlElement("unlockedTriggers", Order = 4)]
            public List<int> unlockedTriggers = new List<int>();
        }

        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBBluePrintData")]
        [XmlTypeAttribute(TypeName = "PBBluePrintData")]
        public class PBBluePrintData
        {
            /// <summary>
            /// Zero ids, false flags and empty lists are not written, so a default PBBluePrintData
            /// encodes to an empty message.
            /// </summary>
            [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("id")]

            public int id = default(int);

            [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"done", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue(default(bool))]
            [XmlAttribute("done")]

            public bool done = default(bool);

            /// <summary>
            /// fillItems keeps its strings in stored order, repeats included, and appears in XML as
            /// one fillItems element per entry.
            /// </summary>
            [global::ProtoBuf.ProtoMember(3, Name = @"fillItems", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [XmlElement("fillItems", Order = 3)]
            public List<string> fillItems = new List<string>();
        }
    }
}
