/*
 * Pairs a permit id with a date string for protobuf-net and XML; zero ids and empty dates are left
 * out when writing and read back as zero and empty.
 */
using ProtoBuf;

using System.Xml.Serialization;
namespace SelbeRix
{
    namespace Config
    {
        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PBPermitData")]
        [XmlTypeAttribute(TypeName = "PBPermitData")]
        public class PBPermitData
        {
            [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("id")]
            
            public int id = default(int);

            /// <summary>
            /// The date is stored only as text; nothing here parses it or checks its format.
            /// </summary>
            [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"date", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue("")]
            [XmlAttribute("date")]
            
            public string date = "";
        }
    }
}
