/*
 * Records one request to give energy to a council: the council, the requesting user, when it was
 * sent and how much energy was given. It is serialized by protobuf-net through its ProtoMember
 * tags, or by XmlSerializer as attributes, and it is also the payload of SCCouncilOperatorBack.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;
using ProtoBuf.Meta;

namespace SelbeRix.Config
{
    [global::System.Serializable, ProtoContract(Name = @"CouncilEnergyApplyData")]
    [XmlType(TypeName = "CouncilEnergyApplyData")]
    public class CouncilEnergyApplyData
    {
        [ProtoMember(1, IsRequired = false, Name = @"councilID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        [XmlAttribute("councilID")]
        public long councilID;

        [ProtoMember(2, IsRequired = false, Name=@"level", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        [XmlAttribute("level")]
        public int level;

        [ProtoMember(3, IsRequired = false, Name = @"userId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        [XmlAttribute("userId")]
        public long userId;

        /// <summary>
        /// Tags 6 and 7 follow the tag-4 and tag-5 fields below; the wire layout comes from the tag
        /// numbers, so declaration order can change freely but tag values cannot.
        /// </summary>
        [ProtoMember(6, IsRequired = false, Name = @"sendTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        [XmlAttribute("sendTime")]
        public uint sendTime;

        [ProtoMember(7, IsRequired = false, Name=@"givenEnergy", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        [XmlAttribute("givenEnergy")]
        public uint givenEnergy;

        /// <summary>
        /// An empty string is both the initial value and the declared default, so an absent name
        /// reads back as empty rather than null.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name = @"userName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        [XmlAttribute("userName")]
        public string userName = String.Empty;

        /// <summary>
        /// Defaults to 1 rather than 0; a missing field reads back as 1, and protobuf-net leaves
        /// the field out when writing if it still holds 1.
        /// </summary>
        [ProtoMember(5, IsRequired = false, Name=@"headId", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
        [global::System.ComponentModel.DefaultValue(1)]
        [XmlAttribute("headId")]
        public int headId = 1;
    }
}
