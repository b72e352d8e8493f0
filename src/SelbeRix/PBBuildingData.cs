/*
 * Records one building's saved state for protobuf-net and XmlSerializer: its id, current
 * appearance, a time value, a state enum and the list of unlocked appearance ids.
 */
using ProtoBuf;
using System.Collections.Generic;

using System.Xml.Serialization;
namespace SelbeRix
{

    namespace Config
    {
        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBBuildingData")]
        [XmlTypeAttribute(TypeName = "PBBuildingData")]
        public class PBBuildingData
        {
            [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"building_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("building_id")]

            public int building_id = default(int);

            [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"cur_appearance_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("cur_appearance_id")]

            public int cur_appearance_id = default(int);

            [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"building_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("building_time")]

            public int building_time = default(int);

            /// <summary>
            /// BS_New is both the initializer and the DefaultValue, so a building in BS_New has no
            /// state on the wire and a record without the field loads as BS_New; changing only one
            /// of the two could make a stored state load as a different value.
            /// </summary>
            [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"building_state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(EBuildingState.BS_New)]
            [XmlAttribute("building_state")]

            public EBuildingState building_state = EBuildingState.BS_New;

            /// <summary>
            /// An empty list writes nothing and reads back as an empty list, never null.
            /// </summary>
            [global::ProtoBuf.ProtoMember(5, Name=@"unlock_appearance_ids", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [XmlElement("unlock_appearance_ids", Order = 5)]
            public List<int> unlock_appearance_ids = new List<int>();
        }
    }
}
