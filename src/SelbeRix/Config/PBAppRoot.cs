/*
 * Top-level application settings: the client version number, release and channel identifiers,
 * tracking tags and an optional nested server list. protobuf-net reads and writes it by tag
 * number, and XmlSerializer writes the scalar fields as attributes and the server list as a child
 * element. Tags 1 to 8 are scalars and tag 9 is the nested message, even though server_list is
 * declared second.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;
using ProtoBuf.Meta;

namespace SelbeRix.Config
{
    [global::System.Serializable, ProtoContract(Name=@"PBAppRoot")]
    [XmlType(TypeName = "PBAppRoot")]
    public class PBAppRoot
    {
        [ProtoMember(1, IsRequired = false, Name=@"client_version", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [XmlAttribute("client_version")]
        public int client_version;

        /// <summary>
        /// Nested message stored as an XML child element rather than an attribute; it stays null
        /// when the input has no such field, so code reading it must check for null first.
        /// </summary>
        [ProtoMember(9, IsRequired = false, Name=@"server_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        [XmlElement("server_list", Order = 9)]
        public PBServerList server_list = null;

        /// <summary>
        /// Each string field here starts as an empty string, matching its DefaultValue, so a
        /// missing field reads back as "" rather than null and an empty value is not written out.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name=@"release_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("release_name")]
        public string release_name = String.Empty;

        [ProtoMember(3, IsRequired = false, Name=@"app_key", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("app_key")]
        public string app_key = String.Empty;

        [ProtoMember(4, IsRequired = false, Name=@"app_secret", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("app_secret")]
        public string app_secret = String.Empty;

        [ProtoMember(5, IsRequired = false, Name=@"bundle_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("bundle_id")]
        public string bundle_id = String.Empty;

        [ProtoMember(6, IsRequired = false, Name=@"channel_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("channel_id")]
        public string channel_id = String.Empty;

        [ProtoMember(7, IsRequired = false, Name=@"track_tag", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("track_tag")]
        public string track_tag = String.Empty;

        [ProtoMember(8, IsRequired = false, Name=@"ad_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("ad_id")]
        public string ad_id = String.Empty;

    }
}
