/*
 * Defines two int-backed enums that give a message protocol its numbers: EMessageCode holds result
 * codes and EMessageId holds message type identifiers. Each member has an XmlSerializer name and a
 * protobuf-net name and value. As a result, the same constant is written as text in XML and as its
 * integer in protobuf. In every entry both attribute names equal the member name, and the
 * ProtoEnum Value equals the C# value. The wire carries values and explicit names, not declaration
 * order, so reordering members changes nothing that is serialized. Changing a number or an
 * attribute name changes what is written and what older data is read as.
 */
namespace SelbeRix.Config
{
    /// <summary>
    /// Result codes returned with messages. Zero is the only success value, so
    /// default(EMessageCode), and any field that is never assigned, reads as CODE_Success. Failures
    /// sit in blocks numbered by hundreds, such as -820s, -870s, -1000s, -1200s and -2000s. Most of
    /// them are negative.
    /// </summary>
    [global::System.Xml.Serialization.XmlType(TypeName = "EMessageCode")]
    [global::ProtoBuf.ProtoContract(Name = @"EMessageCode")]
    public enum EMessageCode
    {
            
        /// <summary>
        /// A sign test alone cannot separate success from failure in this enum: 701 to 703 further
        /// down are positive yet named as errors. Comparing against this member is the test that
        /// holds for every declared code.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_Success")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_Success", Value = 0)]
        CODE_Success = 0,
            
        /// <summary>
        /// The four codes -821 to -824 form one contiguous block. A new code in this family has to
        /// avoid these numbers, because protobuf-net identifies members by value and two members
        /// with the same value would be ambiguous.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_ErrParamMiss")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_ErrParamMiss", Value = -821)]
        CODE_ErrParamMiss = -821,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_ErrTokenInvalid")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_ErrTokenInvalid", Value = -822)]
        CODE_ErrTokenInvalid = -822,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_ErrTokenTimeout")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_ErrTokenTimeout", Value = -823)]
        CODE_ErrTokenTimeout = -823,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_ErrAppIdMismatch")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_ErrAppIdMismatch", Value = -824)]
        CODE_ErrAppIdMismatch = -824,
            
        /// <summary>
        /// Declaration order does not follow numeric order here: -871 is listed before -870. Code
        /// that relies on member position and code that relies on value will therefore see these
        /// two in different orders.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_ErrCharIdNotExist")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_ErrCharIdNotExist", Value = -871)]
        CODE_ErrCharIdNotExist = -871,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_UserAlreadyOffline")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_UserAlreadyOffline", Value = -870)]
        CODE_UserAlreadyOffline = -870,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_UserLoginFromOtherDevice")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_UserLoginFromOtherDevice", Value = -872)]
        CODE_UserLoginFromOtherDevice = -872,
            
        /// <summary>
        /// The only member in the -900 range. Its nearest neighbours by value are the -870s above
        /// and the -1000s below.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_CharAlreadyCreated")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_CharAlreadyCreated", Value = -900)]
        CODE_CharAlreadyCreated = -900,
            
        /// <summary>
        /// -1001 to -1004 run without gaps. Each value is one below the previous entry.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_UserDataMiss")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_UserDataMiss", Value = -1001)]
        CODE_UserDataMiss = -1001,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_UserDataLoadFailed")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_UserDataLoadFailed", Value = -1002)]
        CODE_UserDataLoadFailed = -1002,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_UserDataSaveFailed")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_UserDataSaveFailed", Value = -1003)]
        CODE_UserDataSaveFailed = -1003,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_UserIdNotExist")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_UserIdNotExist", Value = -1004)]
        CODE_UserIdNotExist = -1004,
            
        /// <summary>
        /// 701, 702 and 703 are the only positive codes. A caller that treats every non-negative
        /// code as success would accept these three as successes.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_GooglePermissionsError")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_GooglePermissionsError", Value = 701)]
        CODE_GooglePermissionsError = 701,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_AuthError")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_AuthError", Value = 702)]
        CODE_AuthError = 702,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_UserIdUnequalError")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_UserIdUnequalError", Value = 703)]
        CODE_UserIdUnequalError = 703,
            
        /// <summary>
        /// The ten codes -1201 to -1210 are contiguous. With protobuf, negative int values take ten
        /// bytes each as varints, while small positive values take one or two.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_GoodsIdNotExist")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_GoodsIdNotExist", Value = -1201)]
        CODE_GoodsIdNotExist = -1201,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_ScoreNotEnough")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_ScoreNotEnough", Value = -1202)]
        CODE_ScoreNotEnough = -1202,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_DiamondNotEnough")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_DiamondNotEnough", Value = -1203)]
        CODE_DiamondNotEnough = -1203,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_GoldBeanNotEnough")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_GoldBeanNotEnough", Value = -1204)]
        CODE_GoldBeanNotEnough = -1204,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_RoomCardNotEnough")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_RoomCardNotEnough", Value = -1205)]
        CODE_RoomCardNotEnough = -1205,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_CashNotEnough")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_CashNotEnough", Value = -1206)]
        CODE_CashNotEnough = -1206,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_MoneyTypeMismatch")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_MoneyTypeMismatch", Value = -1207)]
        CODE_MoneyTypeMismatch = -1207,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_OrderIdRepeated")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_OrderIdRepeated", Value = -1208)]
        CODE_OrderIdRepeated = -1208,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_OrderStateError")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_OrderStateError", Value = -1209)]
        CODE_OrderStateError = -1209,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_InvalidMoneyNumber")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_InvalidMoneyNumber", Value = -1210)]
        CODE_InvalidMoneyNumber = -1210,
            
        /// <summary>
        /// Two codes, -1301 and -1302. The numbering here starts again at one below the hundred.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_MailIdNotExist")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_MailIdNotExist", Value = -1301)]
        CODE_MailIdNotExist = -1301,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_MailStateMismatch")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_MailStateMismatch", Value = -1302)]
        CODE_MailStateMismatch = -1302,
            
        /// <summary>
        /// -1501 and -1502 form their own block. No member uses -1400 to -1499.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_AlreadyFriend")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_AlreadyFriend", Value = -1501)]
        CODE_AlreadyFriend = -1501,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_IsNotMyFriend")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_IsNotMyFriend", Value = -1502)]
        CODE_IsNotMyFriend = -1502,
            
        /// <summary>
        /// -2001 to -2006 are six consecutive codes. Each is one below the previous entry.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_ActvNotOpenToUser")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_ActvNotOpenToUser", Value = -2001)]
        CODE_ActvNotOpenToUser = -2001,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_ActvIdNotExist")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_ActvIdNotExist", Value = -2002)]
        CODE_ActvIdNotExist = -2002,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_ActvExceedTimes")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_ActvExceedTimes", Value = -2003)]
        CODE_ActvExceedTimes = -2003,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_ActvHasBindInviter")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_ActvHasBindInviter", Value = -2004)]
        CODE_ActvHasBindInviter = -2004,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_ActvInvalidInviteCode")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_ActvInvalidInviteCode", Value = -2005)]
        CODE_ActvInvalidInviteCode = -2005,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_ActvForbidBindInvitee")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_ActvForbidBindInvitee", Value = -2006)]
        CODE_ActvForbidBindInvitee = -2006,
            
        /// <summary>
        /// -2101 and -2102 continue the pattern of hundreds blocks started in the -2000s.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_TaskIdNotExist")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_TaskIdNotExist", Value = -2101)]
        CODE_TaskIdNotExist = -2101,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_TaskRewardMiss")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_TaskRewardMiss", Value = -2102)]
        CODE_TaskRewardMiss = -2102,
            
        /// <summary>
        /// This member is declared last, though its value -200 is nearer zero than any other
        /// failure code. It has no trailing comma, so adding a member after it requires one here
        /// first.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"CODE_ErrInnerLogic")]
        [global::ProtoBuf.ProtoEnum(Name = @"CODE_ErrInnerLogic", Value = -200)]
        CODE_ErrInnerLogic = -200
    }
  
    /// <summary>
    /// Message type identifiers. Every value shown fits one pattern: a request is N × 65536 plus a
    /// small index, and its response or notice is the same number plus 4096. For example,
    /// MSG_M3LevelSave_Request is 2 × 65536 + 2 = 131074, and its response is 131074 + 4096 =
    /// 135170. No member equals zero, so default(EMessageId) is not a named member. An index of
    /// 4096 or more would collide with reply numbers: 131072 + 4096 = 135168, which is already
    /// taken.
    /// </summary>
    [global::System.Xml.Serialization.XmlType(TypeName = "EMessageId")]
    [global::ProtoBuf.ProtoContract(Name = @"EMessageId")]
    public enum EMessageId
    {
            
        /// <summary>
        /// The lowest pair: 65536 is 1 × 65536 + 0, and 69632 adds 4096 to it.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_EditorLogin_Request")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_EditorLogin_Request", Value = 65536)]
        MSG_EditorLogin_Request = 65536,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_EditorLogin_Response")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_EditorLogin_Response", Value = 69632)]
        MSG_EditorLogin_Response = 69632,
            
        /// <summary>
        /// The requests here use 131072 to 131076, which is 2 × 65536 plus indexes 0 to 4. Each one
        /// is paired with the value 4096 higher, 135168 to 135172. The pairs are interleaved
        /// request then response.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_M3LevelList_Request")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_M3LevelList_Request", Value = 131072)]
        MSG_M3LevelList_Request = 131072,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_M3LevelList_Response")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_M3LevelList_Response", Value = 135168)]
        MSG_M3LevelList_Response = 135168,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_M3LevelIdCreate_Request")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_M3LevelIdCreate_Request", Value = 131073)]
        MSG_M3LevelIdCreate_Request = 131073,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_M3LevelIdCreate_Response")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_M3LevelIdCreate_Response", Value = 135169)]
        MSG_M3LevelIdCreate_Response = 135169,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_M3LevelSave_Request")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_M3LevelSave_Request", Value = 131074)]
        MSG_M3LevelSave_Request = 131074,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_M3LevelSave_Response")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_M3LevelSave_Response", Value = 135170)]
        MSG_M3LevelSave_Response = 135170,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_M3LevelLoad_Request")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_M3LevelLoad_Request", Value = 131075)]
        MSG_M3LevelLoad_Request = 131075,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_M3LevelLoad_Response")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_M3LevelLoad_Response", Value = 135171)]
        MSG_M3LevelLoad_Response = 135171,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_GUIDCreate_Request")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_GUIDCreate_Request", Value = 131076)]
        MSG_GUIDCreate_Request = 131076,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_GUIDCreate_Response")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_GUIDCreate_Response", Value = 135172)]
        MSG_GUIDCreate_Response = 135172,
            
        /// <summary>
        /// In the 196608 range (3 × 65536) indexing starts at 1, not 0. So 196609 pairs with
        /// 200705.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_QuestList_Request")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_QuestList_Request", Value = 196609)]
        MSG_QuestList_Request = 196609,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_QuestList_Response")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_QuestList_Response", Value = 200705)]
        MSG_QuestList_Response = 200705,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_QuestRun_Request")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_QuestRun_Request", Value = 196610)]
        MSG_QuestRun_Request = 196610,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_QuestRun_Response")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_QuestRun_Response", Value = 200706)]
        MSG_QuestRun_Response = 200706,
            
        /// <summary>
        /// 200707 is 196611 + 4096, but no request with value 196611 is declared. This notice has
        /// no request partner.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_NewTask_Notice")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_NewTask_Notice", Value = 200707)]
        MSG_NewTask_Notice = 200707,
            
        /// <summary>
        /// 196612 pairs with the notice 200708 = 196612 + 4096 instead of with a response entry.
        /// The +4096 offset holds for notices as well as responses.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_QuestReward_Request")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_QuestReward_Request", Value = 196612)]
        MSG_QuestReward_Request = 196612,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_QuestReward_Notice")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_QuestReward_Notice", Value = 200708)]
        MSG_QuestReward_Notice = 200708,
            
        /// <summary>
        /// The 262144 range (4 × 65536) starts at index 1: 262145 pairs with 266241, and 262146
        /// below pairs with 266242.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_M3UploadLanguage_Request")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_M3UploadLanguage_Request", Value = 262145)]
        MSG_M3UploadLanguage_Request = 262145,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_M3UploadLanguage_Response")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_M3UploadLanguage_Response", Value = 266241)]
        MSG_M3UploadLanguage_Response = 266241,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_LVDelete_Request")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_LVDelete_Request", Value = 262146)]
        MSG_LVDelete_Request = 262146,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_LVDelete_Response")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_LVDelete_Response", Value = 266242)]
        MSG_LVDelete_Response = 266242,
            
        /// <summary>
        /// 327681 is 5 × 65536 + 1. Its counterpart 331777 is a notice rather than a response.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_Balance_Request")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_Balance_Request", Value = 327681)]
        MSG_Balance_Request = 327681,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_Balance_Notice")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_Balance_Notice", Value = 331777)]
        MSG_Balance_Notice = 331777,
            
        /// <summary>
        /// 393217 is 6 × 65536 + 1. No member has the value 397313, so this request has no declared
        /// reply.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_MailCheckingEnabled_Request")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_MailCheckingEnabled_Request", Value = 393217)]
        MSG_MailCheckingEnabled_Request = 393217,
            
        /// <summary>
        /// 393218 and 393219 pair with 397314 and 397315, following the +4096 offset.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_MailCountUpdate_Request")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_MailCountUpdate_Request", Value = 393218)]
        MSG_MailCountUpdate_Request = 393218,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_MailCountUpdate_Response")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_MailCountUpdate_Response", Value = 397314)]
        MSG_MailCountUpdate_Response = 397314,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_MailOperator_Request")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_MailOperator_Request", Value = 393219)]
        MSG_MailOperator_Request = 393219,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_MailOperator_Response")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_MailOperator_Response", Value = 397315)]
        MSG_MailOperator_Response = 397315,
            
        /// <summary>
        /// 393220 has no counterpart at 397316. It is the second request in this range without a
        /// declared reply.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_MailDeleteDirectly_Request")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_MailDeleteDirectly_Request", Value = 393220)]
        MSG_MailDeleteDirectly_Request = 393220,
            
        /// <summary>
        /// 458753 is 7 × 65536 + 1. It and the two requests after it pair with 462849, 462850 and
        /// 462851.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_CouncilCreate_Request")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_CouncilCreate_Request", Value = 458753)]
        MSG_CouncilCreate_Request = 458753,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_CouncilCreate_Response")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_CouncilCreate_Response", Value = 462849)]
        MSG_CouncilCreate_Response = 462849,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_CouncilApply_Request")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_CouncilApply_Request", Value = 458754)]
        MSG_CouncilApply_Request = 458754,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_CouncilApply_Response")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_CouncilApply_Response", Value = 462850)]
        MSG_CouncilApply_Response = 462850,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_CouncilLeave_Request")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_CouncilLeave_Request", Value = 458755)]
        MSG_CouncilLeave_Request = 458755,
            
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_CouncilLeave_Response")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_CouncilLeave_Response", Value = 462851)]
        MSG_CouncilLeave_Response = 462851,
            
        /// <summary>
        /// 462852 is 458752 + 4096 + 4, but no request with value 458756 exists. It is also the
        /// last member and has no trailing comma.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnum(Name = @"MSG_CouncilJoin_Notify")]
        [global::ProtoBuf.ProtoEnum(Name = @"MSG_CouncilJoin_Notify", Value = 462852)]
        MSG_CouncilJoin_Notify = 462852
    }
}
