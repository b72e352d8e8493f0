/*
 * Stores the status of one map grid cell at a given step: the grid and step indices, an
 * availability flag and a status id held as a string, written by protobuf-net and as XML
 * attributes.
 */
using ProtoBuf;

using System.Xml.Serialization;
namespace SelbeRix
{
    namespace Config
    {
        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBMapGridStatusData")]
        [XmlTypeAttribute(TypeName = "PBMapGridStatusData")]
        public class PBMapGridStatusData
        {
            [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"grid_idx", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("grid_idx")]
            public int grid_idx = default(int);
            /// <summary>
            /// Tags are declared out of order (status_id is tag 2), which does not affect the
            /// encoding; zero indices, false and empty strings are left out and read back as those
            /// same defaults.
            /// </summary>
            [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"step_idx", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("step_idx")]
            
            public int step_idx = default(int);
            [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"available", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue(default(bool))]
            [XmlAttribute("available")]
            
            public bool available = default(bool);
            [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"status_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue("")]
            [XmlAttribute("status_id")]
            
            public string status_id = "";
        }
    }
}
