/*
 * Assigns each message type a fixed number and a fixed text name, so that protobuf-net and
 * XmlSerializer both write the same number or name for a member. The numbers fall into separate
 * blocks: 0 and 1, a sparse block from 1000 to 1130, a dense block from 2000 to 2013, a block from
 * 3000 to 3999, the bound 4000, and four members from 10240 up. The enum links no code to any
 * payload type. It only fixes the names and numbers that both serializers and any peer must agree
 * on.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace SelbeRix.Config
{
    /// <summary>
    /// The contract and XML type names repeat the C# identifier, so renaming the enum in C# leaves
    /// the serialized type name unchanged unless these two strings are edited too.
    /// </summary>
    [ProtoContract(Name = @"EMessageType")]
    [XmlType(TypeName = @"EMessageType")]
    public enum EMessageType
    {
        /// <summary>
        /// Zero is default(EMessageType), so a field of this type that is never assigned reads as
        /// this member rather than as any real message code.
        /// </summary>
        [XmlEnum(@"MSGTYPE_MIN_VALUE")]
        [ProtoEnum(Name = @"MSGTYPE_MIN_VALUE", Value = 0)]
        MSGTYPE_MIN_VALUE = 0,

        /// <summary>
        /// Protobuf writes enum numbers as varints, and numbers 0 through 127 fit in one byte, so
        /// only this member and the zero member encode in a single byte.
        /// </summary>
        [XmlEnum(@"MSGTYPE_CSLOGIN_CHECKACCOUNT")]
        [ProtoEnum(Name = @"MSGTYPE_CSLOGIN_CHECKACCOUNT", Value = 1)]
        MSGTYPE_CSLOGIN_CHECKACCOUNT = 1,

        /// <summary>
        /// The numbers 2 through 999 are left unused. From here on each code needs two varint
        /// bytes, because 1000 is above 127 but below 16384.
        /// </summary>
        [XmlEnum(@"MSGTYPE_SYNC_BENCHMARK")]
        [ProtoEnum(Name = @"MSGTYPE_SYNC_BENCHMARK", Value = 1000)]
        MSGTYPE_SYNC_BENCHMARK = 1000,

        /// <summary>
        /// C# does not check enum casts, so (EMessageType)1002 compiles and runs even though no
        /// member carries 1002. Code that switches on this type must therefore handle numbers that
        /// match no member.
        /// </summary>
        [XmlEnum(@"MSGTYPE_SCGAME_STATE")]
        [ProtoEnum(Name = @"MSGTYPE_SCGAME_STATE", Value = 1003)]
        MSGTYPE_SCGAME_STATE = 1003,

        /// <summary>
        /// Each XmlEnum and ProtoEnum string copies the identifier letter for letter. Serialized
        /// XML carries that string, so editing the string, not the identifier, is what changes the
        /// stored or transmitted form.
        /// </summary>
        [XmlEnum(@"MSGTYPE_CS_SAVEPALYER")]
        [ProtoEnum(Name = @"MSGTYPE_CS_SAVEPALYER", Value = 1004)]
        MSGTYPE_CS_SAVEPALYER = 1004,

        [XmlEnum(@"MSGTYPE_SC_SAVEPLAYER")]
        [ProtoEnum(Name = @"MSGTYPE_SC_SAVEPLAYER", Value = 1005)]
        MSGTYPE_SC_SAVEPLAYER = 1005,

        /// <summary>
        /// 1006 is skipped, so the codes 1003 through 1010 are not consecutive. Code that loops
        /// over a numeric range would meet 1006, which matches no member.
        /// </summary>
        [XmlEnum(@"MSGTYPE_CS_FRIEND_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_CS_FRIEND_OPERATOR", Value = 1007)]
        MSGTYPE_CS_FRIEND_OPERATOR = 1007,

        [XmlEnum(@"MSGTYPE_SC_FRIENDS_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_SC_FRIENDS_DATA", Value = 1008)]
        MSGTYPE_SC_FRIENDS_DATA = 1008,

        [XmlEnum(@"MSGTYPE_SC_FRIENDS_RECOMMOND_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_SC_FRIENDS_RECOMMOND_DATA", Value = 1009)]
        MSGTYPE_SC_FRIENDS_RECOMMOND_DATA = 1009,

        [XmlEnum(@"MSGTYPE_SC_FRIENDS_SEARCH_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_SC_FRIENDS_SEARCH_DATA", Value = 1010)]
        MSGTYPE_SC_FRIENDS_SEARCH_DATA = 1010,

        /// <summary>
        /// The values 1011 through 1026 run without gaps, one number per member.
        /// </summary>
        [XmlEnum(@"MSGTYPE_CS_REDEEM_CODE_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_CS_REDEEM_CODE_OPERATOR", Value = 1011)]
        MSGTYPE_CS_REDEEM_CODE_OPERATOR = 1011,

        [XmlEnum(@"MSGTYPE_CS_SIGN_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_CS_SIGN_OPERATOR", Value = 1012)]
        MSGTYPE_CS_SIGN_OPERATOR = 1012,

        [XmlEnum(@"MSGTYPE_CS_AUTOGRAPH_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_CS_AUTOGRAPH_OPERATOR", Value = 1013)]
        MSGTYPE_CS_AUTOGRAPH_OPERATOR = 1013,

        [XmlEnum(@"MSGTYPE_CS_RECHARGE_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_CS_RECHARGE_OPERATOR", Value = 1014)]
        MSGTYPE_CS_RECHARGE_OPERATOR = 1014,

        [XmlEnum(@"MSGTYPE_CS_NOTICE_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_CS_NOTICE_OPERATOR", Value = 1015)]
        MSGTYPE_CS_NOTICE_OPERATOR = 1015,

        [XmlEnum(@"MSGTYPE_CS_CLEAR_ALL_DATA_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_CS_CLEAR_ALL_DATA_OPERATOR", Value = 1016)]
        MSGTYPE_CS_CLEAR_ALL_DATA_OPERATOR = 1016,

        [XmlEnum(@"MSGTYPE_CS_ITEM_BUY_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_CS_ITEM_BUY_OPERATOR", Value = 1017)]
        MSGTYPE_CS_ITEM_BUY_OPERATOR = 1017,

        [XmlEnum(@"MSGTYPE_CS_GET_SERVER_VERSION_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_CS_GET_SERVER_VERSION_OPERATOR", Value = 1018)]
        MSGTYPE_CS_GET_SERVER_VERSION_OPERATOR = 1018,

        [XmlEnum(@"MSGTYPE_CS_GET_PLAYER_DATA_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_CS_GET_PLAYER_DATA_OPERATOR", Value = 1019)]
        MSGTYPE_CS_GET_PLAYER_DATA_OPERATOR = 1019,

        [XmlEnum(@"MSGTYPE_CS_MAIL_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_CS_MAIL_OPERATOR", Value = 1020)]
        MSGTYPE_CS_MAIL_OPERATOR = 1020,

        [XmlEnum(@"MSGTYPE_SC_MAIL_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_SC_MAIL_DATA", Value = 1021)]
        MSGTYPE_SC_MAIL_DATA = 1021,

        [XmlEnum(@"MSGTYPE_SC_MAIL_COUNT")]
        [ProtoEnum(Name = @"MSGTYPE_SC_MAIL_COUNT", Value = 1022)]
        MSGTYPE_SC_MAIL_COUNT = 1022,

        [XmlEnum(@"MSGTYPE_SC_MAIL_RECEIVE_RESULT")]
        [ProtoEnum(Name = @"MSGTYPE_SC_MAIL_RECEIVE_RESULT", Value = 1023)]
        MSGTYPE_SC_MAIL_RECEIVE_RESULT = 1023,

        /// <summary>
        /// Changing any number here changes the wire value, so data written earlier, or a peer
        /// built against the old numbers, would read it as a different member.
        /// </summary>
        [XmlEnum(@"MSGTYPE_CS_COUNCIL_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_CS_COUNCIL_OPERATOR", Value = 1024)]
        MSGTYPE_CS_COUNCIL_OPERATOR = 1024,

        [XmlEnum(@"MSGTYPE_CS_PLAYER_PIC_DATA_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_CS_PLAYER_PIC_DATA_OPERATOR", Value = 1025)]
        MSGTYPE_CS_PLAYER_PIC_DATA_OPERATOR = 1025,

        [XmlEnum(@"MSGTYPE_CS_PAY_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_CS_PAY_OPERATOR", Value = 1026)]
        MSGTYPE_CS_PAY_OPERATOR = 1026,

        /// <summary>
        /// After 1026 the numbering jumps to 1030, leaving 1027 to 1029 unused. From here the codes
        /// come mostly in pairs such as 1030 and 1031.
        /// </summary>
        [XmlEnum(@"MSGTYPE_CS_RANK_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_CS_RANK_OPERATOR", Value = 1030)]
        MSGTYPE_CS_RANK_OPERATOR = 1030,

        [XmlEnum(@"MSGTYPE_SC_RANK_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_SC_RANK_DATA", Value = 1031)]
        MSGTYPE_SC_RANK_DATA = 1031,

        [XmlEnum(@"MSGTYPE_CS_PLAYER_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_CS_PLAYER_OPERATOR", Value = 1040)]
        MSGTYPE_CS_PLAYER_OPERATOR = 1040,

        [XmlEnum(@"MSGTYPE_SC_PLAYER_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_SC_PLAYER_OPERATOR", Value = 1041)]
        MSGTYPE_SC_PLAYER_OPERATOR = 1041,

        [XmlEnum(@"MSGTYPE_CS_WEEKGAME_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_CS_WEEKGAME_OPERATOR", Value = 1050)]
        MSGTYPE_CS_WEEKGAME_OPERATOR = 1050,

        [XmlEnum(@"MSGTYPE_SC_WEEKGAME_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_SC_WEEKGAME_OPERATOR", Value = 1051)]
        MSGTYPE_SC_WEEKGAME_OPERATOR = 1051,

        /// <summary>
        /// This pair steps by ten, 1060 then 1070, unlike the neighbouring pairs that step by one.
        /// </summary>
        [XmlEnum(@"MSGTYPE_CS_BIND_ACCOUNT")]
        [ProtoEnum(Name = @"MSGTYPE_CS_BIND_ACCOUNT", Value = 1060)]
        MSGTYPE_CS_BIND_ACCOUNT = 1060,

        [XmlEnum(@"MSGTYPE_SC_BIND_ACCOUNT")]
        [ProtoEnum(Name = @"MSGTYPE_SC_BIND_ACCOUNT", Value = 1070)]
        MSGTYPE_SC_BIND_ACCOUNT = 1070,

        [XmlEnum(@"MSGTYPE_CS_EXCHANGE_CODE")]
        [ProtoEnum(Name = @"MSGTYPE_CS_EXCHANGE_CODE", Value = 1080)]
        MSGTYPE_CS_EXCHANGE_CODE = 1080,

        [XmlEnum(@"MSGTYPE_SC_EXCHANGE_CODE")]
        [ProtoEnum(Name = @"MSGTYPE_SC_EXCHANGE_CODE", Value = 1081)]
        MSGTYPE_SC_EXCHANGE_CODE = 1081,

        [XmlEnum(@"MSGTYPE_CS_RECHARGE_RECORD")]
        [ProtoEnum(Name = @"MSGTYPE_CS_RECHARGE_RECORD", Value = 1090)]
        MSGTYPE_CS_RECHARGE_RECORD = 1090,

        /// <summary>
        /// 1095 and 1096 are adjacent numbers, but each has its own name, and no attribute ties
        /// them together.
        /// </summary>
        [XmlEnum(@"MSGTYPE_SC_USER_DENIAL")]
        [ProtoEnum(Name = @"MSGTYPE_SC_USER_DENIAL", Value = 1095)]
        MSGTYPE_SC_USER_DENIAL = 1095,

        [XmlEnum(@"MSGTYPE_CS_SUBMIT_SUGGEST")]
        [ProtoEnum(Name = @"MSGTYPE_CS_SUBMIT_SUGGEST", Value = 1096)]
        MSGTYPE_CS_SUBMIT_SUGGEST = 1096,

        /// <summary>
        /// The codes from 1100 to 1130 again group in tens: 1100 to 1102, 1110 to 1112, then 1120
        /// and 1130.
        /// </summary>
        [XmlEnum(@"MSGTYPE_CS_REQ_UNLOCK_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_CS_REQ_UNLOCK_OPERATOR", Value = 1100)]
        MSGTYPE_CS_REQ_UNLOCK_OPERATOR = 1100,

        [XmlEnum(@"MSGTYPE_SC_REQ_UNLOCK_ALREADY")]
        [ProtoEnum(Name = @"MSGTYPE_SC_REQ_UNLOCK_ALREADY", Value = 1101)]
        MSGTYPE_SC_REQ_UNLOCK_ALREADY = 1101,

        [XmlEnum(@"MSGTYPE_SC_LEVEL_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_SC_LEVEL_DATA", Value = 1102)]
        MSGTYPE_SC_LEVEL_DATA = 1102,

        [XmlEnum(@"MSGTYPE_CS_OTHER_PLAYER_PET_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_CS_OTHER_PLAYER_PET_OPERATOR", Value = 1110)]
        MSGTYPE_CS_OTHER_PLAYER_PET_OPERATOR = 1110,

        [XmlEnum(@"MSGTYPE_SC_PET_LIKE_RANK_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_SC_PET_LIKE_RANK_DATA", Value = 1111)]
        MSGTYPE_SC_PET_LIKE_RANK_DATA = 1111,

        [XmlEnum(@"MSGTYPE_SC_OTHER_PLAYER_PET_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_SC_OTHER_PLAYER_PET_DATA", Value = 1112)]
        MSGTYPE_SC_OTHER_PLAYER_PET_DATA = 1112,

        [XmlEnum(@"MSGTYPE_CS_BINDING_DATA_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_CS_BINDING_DATA_OPERATOR", Value = 1120)]
        MSGTYPE_CS_BINDING_DATA_OPERATOR = 1120,

        [XmlEnum(@"MSGTYPE_SC_BINDING_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_SC_BINDING_DATA", Value = 1130)]
        MSGTYPE_SC_BINDING_DATA = 1130,

        /// <summary>
        /// A second block starts at 2000 and runs without gaps to 2013. 2000 is the first code
        /// above 1130, and nothing between them is used.
        /// </summary>
        [XmlEnum(@"MSGTYPE_PLAYERDATA")]
        [ProtoEnum(Name = @"MSGTYPE_PLAYERDATA", Value = 2000)]
        MSGTYPE_PLAYERDATA = 2000,

        [XmlEnum(@"MSGTYPE_ORTHERPLAYER_DB_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_ORTHERPLAYER_DB_DATA", Value = 2001)]
        MSGTYPE_ORTHERPLAYER_DB_DATA = 2001,

        [XmlEnum(@"MSGTYPE_FRIEND_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_FRIEND_DATA", Value = 2002)]
        MSGTYPE_FRIEND_DATA = 2002,

        [XmlEnum(@"MSGTYPE_MAIL_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_MAIL_DATA", Value = 2003)]
        MSGTYPE_MAIL_DATA = 2003,

        [XmlEnum(@"MSGTYPE_WEEKGAME_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_WEEKGAME_DATA", Value = 2004)]
        MSGTYPE_WEEKGAME_DATA = 2004,

        [XmlEnum(@"MSGTYPE_RECHARGE_RECORD_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_RECHARGE_RECORD_DATA", Value = 2005)]
        MSGTYPE_RECHARGE_RECORD_DATA = 2005,

        [XmlEnum(@"MSGTYPE_SUGGEST_RECORD_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_SUGGEST_RECORD_DATA", Value = 2006)]
        MSGTYPE_SUGGEST_RECORD_DATA = 2006,

        [XmlEnum(@"MSGTYPE_MAIL_ID_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_MAIL_ID_DATA", Value = 2007)]
        MSGTYPE_MAIL_ID_DATA = 2007,

        [XmlEnum(@"MSGTYPE_TODAY_LIKED_USER_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_TODAY_LIKED_USER_DATA", Value = 2008)]
        MSGTYPE_TODAY_LIKED_USER_DATA = 2008,

        /// <summary>
        /// Each member in the 2000 block is exactly 2000 plus its position in the block. For
        /// example, 2009 is the tenth member, at position 9 counting from zero.
        /// </summary>
        [XmlEnum(@"MSGTYPE_ROBOT_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_ROBOT_DATA", Value = 2009)]
        MSGTYPE_ROBOT_DATA = 2009,

        [XmlEnum(@"MSGTYPE_BINDING_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_BINDING_DATA", Value = 2010)]
        MSGTYPE_BINDING_DATA = 2010,

        [XmlEnum(@"MSGTYPE_USER_PIC_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_USER_PIC_DATA", Value = 2011)]
        MSGTYPE_USER_PIC_DATA = 2011,

        [XmlEnum(@"MSGTYPE_PAY_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_PAY_DATA", Value = 2012)]
        MSGTYPE_PAY_DATA = 2012,

        [XmlEnum(@"MSGTYPE_RECOMMEND_DATA")]
        [ProtoEnum(Name = @"MSGTYPE_RECOMMEND_DATA", Value = 2013)]
        MSGTYPE_RECOMMEND_DATA = 2013,

        /// <summary>
        /// A third block starts at 3000. It uses three adjacent pairs, 3000 and 3001, 3010 and
        /// 3011, and 3015 and 3016.
        /// </summary>
        [XmlEnum(@"MSGTYPE_SS_REGISTER")]
        [ProtoEnum(Name = @"MSGTYPE_SS_REGISTER", Value = 3000)]
        MSGTYPE_SS_REGISTER = 3000,

        [XmlEnum(@"MSGTYPE_SS_REGISTER_BACK")]
        [ProtoEnum(Name = @"MSGTYPE_SS_REGISTER_BACK", Value = 3001)]
        MSGTYPE_SS_REGISTER_BACK = 3001,

        [XmlEnum(@"MSGTYPE_SS_EXCHANGE")]
        [ProtoEnum(Name = @"MSGTYPE_SS_EXCHANGE", Value = 3010)]
        MSGTYPE_SS_EXCHANGE = 3010,

        [XmlEnum(@"MSGTYPE_SS_EXCHANGE_BACK")]
        [ProtoEnum(Name = @"MSGTYPE_SS_EXCHANGE_BACK", Value = 3011)]
        MSGTYPE_SS_EXCHANGE_BACK = 3011,

        [XmlEnum(@"MSGTYPE_SS_PUSH")]
        [ProtoEnum(Name = @"MSGTYPE_SS_PUSH", Value = 3015)]
        MSGTYPE_SS_PUSH = 3015,

        [XmlEnum(@"MSGTYPE_SS_PUSH_BACK")]
        [ProtoEnum(Name = @"MSGTYPE_SS_PUSH_BACK", Value = 3016)]
        MSGTYPE_SS_PUSH_BACK = 3016,

        /// <summary>
        /// 3999 is the highest code below 4000.
        /// </summary>
        [XmlEnum(@"MSGTYPE_AS_ERROR")]
        [ProtoEnum(Name = @"MSGTYPE_AS_ERROR", Value = 3999)]
        MSGTYPE_AS_ERROR = 3999,

        /// <summary>
        /// This is not the largest value in the enum, because the four members after it use numbers
        /// from 10240 up. For example, the test value &lt; MSGTYPE_MAX_VALUE holds for 3999 but
        /// fails for 10240.
        /// </summary>
        [XmlEnum(@"MSGTYPE_MAX_VALUE")]
        [ProtoEnum(Name = @"MSGTYPE_MAX_VALUE", Value = 4000)]
        MSGTYPE_MAX_VALUE = 4000,

        /// <summary>
        /// 10240 is 10 × 1024. It still encodes in two varint bytes, because it is below 16384.
        /// </summary>
        [XmlEnum(@"MSGTYPE_GS_GMOPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_GS_GMOPERATOR", Value = 10240)]
        MSGTYPE_GS_GMOPERATOR = 10240,

        [XmlEnum(@"MSGTYPE_SG_GMOPERATOR_BACK")]
        [ProtoEnum(Name = @"MSGTYPE_SG_GMOPERATOR_BACK", Value = 10241)]
        MSGTYPE_SG_GMOPERATOR_BACK = 10241,

        /// <summary>
        /// 10340 and 10440 sit 100 and 200 above 10240. They leave wide gaps rather than continuing
        /// the 10240 and 10241 pair.
        /// </summary>
        [XmlEnum(@"MSGTYPE_SM_MAIL_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_SM_MAIL_OPERATOR", Value = 10340)]
        MSGTYPE_SM_MAIL_OPERATOR = 10340,

        /// <summary>
        /// C# accepts two members with the same number. So a new member must take a number not used
        /// above, or it would share a wire value and an XML round trip with an existing member.
        /// </summary>
        [XmlEnum(@"MSGTYPE_SS_PAY_CALL_BACK_OPERATOR")]
        [ProtoEnum(Name = @"MSGTYPE_SS_PAY_CALL_BACK_OPERATOR", Value = 10440)]
        MSGTYPE_SS_PAY_CALL_BACK_OPERATOR = 10440
    }


}
