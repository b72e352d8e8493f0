/*
 * Holds one council's record: its ID, its level and who created it and when. It is serialized by
 * protobuf-net using the ProtoMember tags, or by XmlSerializer as attributes, and it has no
 * behaviour of its own.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;
using ProtoBuf.Meta;

namespace SelbeRix.Config
{
    [global::System.Serializable, ProtoContract(Name=@"CouncilData")]
    [XmlType(TypeName = "CouncilData")]
    public class CouncilData
    {
        [ProtoMember(1, IsRequired = false, Name=@"councilID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        [XmlAttribute("councilID")]
        public long councilID;

        /// <summary>
        /// ZigZag encoding keeps small negative levels short on the wire, whereas TwosComplement
        /// fields spend ten bytes on any negative value.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name=@"level", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [XmlAttribute("level")]
        public int level;

        [ProtoMember(3, IsRequired = false, Name=@"createUserId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        [XmlAttribute("createUserId")]
        public long createUserId;

        /// <summary>
        /// Carries tag 6 though it is declared fourth; protobuf-net matches fields by tag number,
        /// not declaration order, so existing tags must not be renumbered or data already encoded
        /// will read back wrongly.
        /// </summary>
        [ProtoMember(6, IsRequired = false, Name=@"createTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        [XmlAttribute("createTime")]
        public uint createTime;

        [ProtoMember(4, IsRequired = false, Name=@"createUserName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("createUserName")]
        public string createUserName = String.Empty;

        /// <summary>
        /// Starts at 1, not 0, and its declared default is also 1, so a missing field reads back as
        /// 1 and a value of 1 is left out when writing.
        /// </summary>
        [ProtoMember(5, IsRequired = false, Name=@"createHeadId", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
        [global::System.ComponentModel.DefaultValue(1)]
        [XmlAttribute("createHeadId")]
        public int createHeadId = 1;
    }
}
