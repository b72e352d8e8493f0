/*
 * Defines one entry in the version list: the client version it applies to, the data version that
 * client should use, a tracking tag and an update mode. PBUpdateControl matches entries on
 * client_version and reads data_version from the match.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;
using ProtoBuf.Meta;

namespace SelbeRix.Config
{
    /// <summary>
    /// Values follow declaration order: UPM_Hide is 0, UPM_BoardCast is 1 and UPM_Force is 2, and
    /// these integers are what go over the wire.
    /// </summary>
    public enum EUpdateMode
    {
        UPM_Hide = 0,
        UPM_BoardCast,
        UPM_Force,
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PBVersionInfo")]
    [XmlType(TypeName = "PBVersionInfo")]
    public class PBVersionInfo
    {
        [ProtoMember(1, IsRequired = false, Name = @"client_version", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [XmlAttribute("client_version")]
        public int client_version;

        [ProtoMember(2, IsRequired = false, Name = @"data_version", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [XmlAttribute("data_version")]
        public int data_version;

        [ProtoMember(3, IsRequired = false, Name = @"track_tag", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("track_tag")]
        public string track_tag = String.Empty;

        /// <summary>
        /// A missing field reads back as UPM_Hide (0), and protobuf-net leaves the field out when
        /// writing if it still holds UPM_Hide.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name = @"update_mode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(EUpdateMode.UPM_Hide)]
        [XmlAttribute("update_mode")]
        public EUpdateMode update_mode = EUpdateMode.UPM_Hide;

    }
}
