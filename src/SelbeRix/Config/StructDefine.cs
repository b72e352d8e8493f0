/*
 * Declares three enums that carry both protobuf-net and XmlSerializer attributes. Their names and
 * numbers are fixed for serialization in the same way as the message codes. The module index
 * places its low numbers 0 to 18 in one range and a second set above 4096 that combines a flag bit
 * with a small index. The pay operator type is a three-value code starting at zero.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    /// <summary>
    /// The values 0 through 18 are consecutive. The members from 4097 up each equal 4096 | n, so
    /// they can be split with the two mask members below.
    /// </summary>
    [ProtoContract(Name = @"EModuleTypeIndex")]
    [XmlType(TypeName = @"EModuleTypeIndex")]
    public enum EModuleTypeIndex
    {
        /// <summary>
        /// MOD_Login is 0, which is default(EModuleTypeIndex). An unset field of this type
        /// therefore reads as this member.
        /// </summary>
        [XmlEnum(@"MOD_Login")]
        [ProtoEnum(Name = @"MOD_Login", Value = 0)]
        MOD_Login = 0,

        [XmlEnum(@"MOD_CharManager")]
        [ProtoEnum(Name = @"MOD_CharManager", Value = 1)]
        MOD_CharManager = 1,

        [XmlEnum(@"MOD_SceneManager")]
        [ProtoEnum(Name = @"MOD_SceneManager", Value = 2)]
        MOD_SceneManager = 2,

        [XmlEnum(@"MOD_ShopManager")]
        [ProtoEnum(Name = @"MOD_ShopManager", Value = 3)]
        MOD_ShopManager = 3,

        [XmlEnum(@"MOD_ItemManager")]
        [ProtoEnum(Name = @"MOD_ItemManager", Value = 4)]
        MOD_ItemManager = 4,

        [XmlEnum(@"MOD_UIManager")]
        [ProtoEnum(Name = @"MOD_UIManager", Value = 5)]
        MOD_UIManager = 5,

        [XmlEnum(@"MOD_RoomManager")]
        [ProtoEnum(Name = @"MOD_RoomManager", Value = 6)]
        MOD_RoomManager = 6,

        [XmlEnum(@"MOD_MailManager")]
        [ProtoEnum(Name = @"MOD_MailManager", Value = 7)]
        MOD_MailManager = 7,

        [XmlEnum(@"MOD_ChatManager")]
        [ProtoEnum(Name = @"MOD_ChatManager", Value = 8)]
        MOD_ChatManager = 8,

        [XmlEnum(@"MOD_GameMahjong")]
        [ProtoEnum(Name = @"MOD_GameMahjong", Value = 9)]
        MOD_GameMahjong = 9,

        [XmlEnum(@"MOD_RankManager")]
        [ProtoEnum(Name = @"MOD_RankManager", Value = 10)]
        MOD_RankManager = 10,

        [XmlEnum(@"MOD_GamePoker")]
        [ProtoEnum(Name = @"MOD_GamePoker", Value = 11)]
        MOD_GamePoker = 11,

        [XmlEnum(@"MOD_ClubManager")]
        [ProtoEnum(Name = @"MOD_ClubManager", Value = 12)]
        MOD_ClubManager = 12,

        [XmlEnum(@"MOD_TaskManager")]
        [ProtoEnum(Name = @"MOD_TaskManager", Value = 13)]
        MOD_TaskManager = 13,

        [XmlEnum(@"MOD_Activity")]
        [ProtoEnum(Name = @"MOD_Activity", Value = 14)]
        MOD_Activity = 14,

        [XmlEnum(@"MOD_Wallet")]
        [ProtoEnum(Name = @"MOD_Wallet", Value = 15)]
        MOD_Wallet = 15,

        [XmlEnum(@"MOD_PositionManager")]
        [ProtoEnum(Name = @"MOD_PositionManager", Value = 16)]
        MOD_PositionManager = 16,

        [XmlEnum(@"MOD_Common")]
        [ProtoEnum(Name = @"MOD_Common", Value = 17)]
        MOD_Common = 17,

        [XmlEnum(@"MOD_FriendManager")]
        [ProtoEnum(Name = @"MOD_FriendManager", Value = 18)]
        MOD_FriendManager = 18,

        /// <summary>
        /// 4096 is 0x1000, a single bit that none of the values 0 to 18 set. For example, 18 &amp;
        /// 4096 is 0, while 4097 &amp; 4096 is 4096.
        /// </summary>
        [XmlEnum(@"MOD_ServerModule_Mask")]
        [ProtoEnum(Name = @"MOD_ServerModule_Mask", Value = 4096)]
        MOD_ServerModule_Mask = 4096,

        /// <summary>
        /// 255 is 0xFF, the low eight bits. For example, 4107 &amp; 255 gives 11 and 4097 &amp; 255
        /// gives 1. The masks are ordinary members, so Enum.GetValues lists them alongside the
        /// modules.
        /// </summary>
        [XmlEnum(@"MOD_LogicIndex_Mask")]
        [ProtoEnum(Name = @"MOD_LogicIndex_Mask", Value = 255)]
        MOD_LogicIndex_Mask = 255,

        /// <summary>
        /// This is 4096 + 1. The members through 4107 keep adding one, so their low-bit index runs
        /// from 1 to 11.
        /// </summary>
        [XmlEnum(@"MOD_GatewayModule")]
        [ProtoEnum(Name = @"MOD_GatewayModule", Value = 4097)]
        MOD_GatewayModule = 4097,

        [XmlEnum(@"MOD_SceneModule")]
        [ProtoEnum(Name = @"MOD_SceneModule", Value = 4098)]
        MOD_SceneModule = 4098,

        [XmlEnum(@"MOD_DataCenterModule")]
        [ProtoEnum(Name = @"MOD_DataCenterModule", Value = 4099)]
        MOD_DataCenterModule = 4099,

        [XmlEnum(@"MOD_DataClientModule")]
        [ProtoEnum(Name = @"MOD_DataClientModule", Value = 4100)]
        MOD_DataClientModule = 4100,

        [XmlEnum(@"MOD_RankModule")]
        [ProtoEnum(Name = @"MOD_RankModule", Value = 4101)]
        MOD_RankModule = 4101,

        [XmlEnum(@"MOD_MatchModule")]
        [ProtoEnum(Name = @"MOD_MatchModule", Value = 4102)]
        MOD_MatchModule = 4102,

        [XmlEnum(@"MOD_MailModule")]
        [ProtoEnum(Name = @"MOD_MailModule", Value = 4103)]
        MOD_MailModule = 4103,

        [XmlEnum(@"MOD_ChargeModule")]
        [ProtoEnum(Name = @"MOD_ChargeModule", Value = 4104)]
        MOD_ChargeModule = 4104,

        [XmlEnum(@"MOD_GMModule")]
        [ProtoEnum(Name = @"MOD_GMModule", Value = 4105)]
        MOD_GMModule = 4105,

        [XmlEnum(@"MOD_LogModule")]
        [ProtoEnum(Name = @"MOD_LogModule", Value = 4106)]
        MOD_LogModule = 4106,

        /// <summary>
        /// A new member in this series keeps the split only while its low part stays within 255.
        /// For example, 4096 + 256 would have 0 as its low eight bits.
        /// </summary>
        [XmlEnum(@"MOD_GlobalModule")]
        [ProtoEnum(Name = @"MOD_GlobalModule", Value = 4107)]
        MOD_GlobalModule = 4107
    }



    /// <summary>
    /// The three values are consecutive from 0. Only these three numbers match a member, though a
    /// cast from any int still compiles.
    /// </summary>
    [ProtoContract(Name = @"EPayOperatorType")]
    [XmlType(TypeName = @"EPayOperatorType")]
    public enum EPayOperatorType
    {
        /// <summary>
        /// Zero is default(EPayOperatorType), so an unassigned field reads as POT_None.
        /// </summary>
        [XmlEnum(@"POT_None")]
        [ProtoEnum(Name = @"POT_None", Value = 0)]
        POT_None = 0,

        [XmlEnum(@"POT_New")]
        [ProtoEnum(Name = @"POT_New", Value = 1)]
        POT_New = 1,

        /// <summary>
        /// Renumbering these changes the varint written by protobuf-net, but the XML text stays as
        /// long as the XmlEnum strings are kept.
        /// </summary>
        [XmlEnum(@"POT_Get")]
        [ProtoEnum(Name = @"POT_Get", Value = 2)]
        POT_Get = 2
    }
}
