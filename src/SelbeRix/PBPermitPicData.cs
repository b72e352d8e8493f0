/*
 * Groups a user's permit picture records: PBPlayerPermitPicData holds a user id and a list of
 * PBPermitPicData, each with its own user id, permit id and raw byte payload. The outer and inner
 * user_id fields are separate values, and nothing here checks that they match.
 */
using ProtoBuf;
using System.Collections.Generic;

using System.Xml.Serialization;
namespace SelbeRix
{

    namespace Config
    {
        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBPlayerPermitPicData")]
        [XmlTypeAttribute(TypeName = "PBPlayerPermitPicData")]
        public class PBPlayerPermitPicData
        {
            [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"user_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue("")]
            [XmlAttribute("user_id")]

            public string user_id = "";

            [global::ProtoBuf.ProtoMember(2, Name = @"pic_data", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [XmlElement("pic_data", Order = 2)]
            public List<PBPermitPicData> pic_data = new List<PBPermitPicData>();
        }

        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBPermitPicData")]
        [XmlTypeAttribute(TypeName = "PBPermitPicData")]
        public class PBPermitPicData
        {
            [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"permit_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            [XmlAttribute("permit_id")]

            public int permit_id = default(int);

            /// <summary>
            /// data is raw bytes with a null default, so a null payload is not written and a record
            /// without it decodes with data still null; XmlSerializer writes the array as a base64
            /// attribute.
            /// </summary>
            [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"data", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue(null)]
            [XmlAttribute("data")]

            public byte[] data = default(byte[]);

            [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"user_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue("")]
            [XmlAttribute("user_id")]

            public string user_id = "";
        }
    }
}
