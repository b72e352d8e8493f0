/*
 * Declares the enumerations of the SelbeRix.Config namespace, each tagged twice so one type can be
 * written both as protobuf, through protobuf-net's ProtoContract and ProtoEnum, and as XML,
 * through XmlSerializer's XmlType and XmlEnum. There are no methods and no shared state. In every
 * member the ProtoEnum Value equals the C# constant, and the ProtoEnum Name and XmlEnum string
 * equal the member name. Protobuf carries a member's number and XML carries its name, so
 * renumbering a member changes what protobuf data means and changing its XmlEnum string changes
 * what XML it reads. Several enums put their "none" or success value away from zero, or have no
 * member at zero, so default(T) is not always a named member.
 */
namespace SelbeRix.Config
{
    /// <summary>
    /// Numbered from 1 with no member at 0, so a field of this type that was never set holds 0,
    /// which matches none of the four names, and a switch over the four names reaches no case for
    /// it. ProtoContract and XmlType both fix the external type name as ESwapBonusType, so renaming
    /// the C# enum leaves the written name unchanged as long as these strings stay.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"ESwapBonusType")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName = "ESwapBonusType")]
    public enum ESwapBonusType
    {
        
        [global::ProtoBuf.ProtoEnum(Name = @"SwapType_BonusComb", Value = 1)]
        [global::System.Xml.Serialization.XmlEnumAttribute("SwapType_BonusComb")]
        SwapType_BonusComb = 1,
        
        [global::ProtoBuf.ProtoEnum(Name = @"SwapType_BonusGoalChip", Value = 2)]
        [global::System.Xml.Serialization.XmlEnumAttribute("SwapType_BonusGoalChip")]
        SwapType_BonusGoalChip = 2,
        
        [global::ProtoBuf.ProtoEnum(Name = @"SwapType_BonusNormalChip", Value = 3)]
        [global::System.Xml.Serialization.XmlEnumAttribute("SwapType_BonusNormalChip")]
        SwapType_BonusNormalChip = 3,
        
        /// <summary>
        /// SwapType_BonusSingle is the highest value, 4; a new kind would take 5, so numbers
        /// already written as protobuf keep their meaning.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"SwapType_BonusSingle", Value = 4)]
        [global::System.Xml.Serialization.XmlEnumAttribute("SwapType_BonusSingle")]
        SwapType_BonusSingle = 4
    }
  
    /// <summary>
    /// Three list kinds numbered 0 to 2 with no gaps, followed by a fourth member whose value is
    /// their count.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = "ESwapTipListType")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName = "ESwapTipListType")]
    public enum ESwapTipListType
    {

        [global::ProtoBuf.ProtoEnum(Name = @"SwapList_Form", Value = 0)]
        [global::System.Xml.Serialization.XmlEnumAttribute("SwapList_Form")]
        SwapList_Form = 0,

        [global::ProtoBuf.ProtoEnum(Name = @"SwapList_Match", Value = 1)]
        [global::System.Xml.Serialization.XmlEnumAttribute("SwapList_Match")]
        SwapList_Match = 1,

        [global::ProtoBuf.ProtoEnum(Name = @"SwapList_Bonus", Value = 2)]
        [global::System.Xml.Serialization.XmlEnumAttribute("SwapList_Bonus")]
        SwapList_Bonus = 2,

        /// <summary>
        /// SwapList_Count's value 3 equals the number of members before it (0, 1, 2), so it can
        /// serve as a length for arrays indexed by the other three. A new list kind inserted before
        /// it would take 3 and push SwapList_Count to 4, which changes the meaning of any 3 already
        /// stored as protobuf.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"SwapList_Count", Value = 3)]
        [global::System.Xml.Serialization.XmlEnumAttribute("SwapList_Count")]
        SwapList_Count = 3
    }
  
    /// <summary>
    /// Eight directions numbered 0 to 7 going clockwise from Side_Top in 45-degree steps, with
    /// Side_None at 8 even though it is declared first; in C#, declaration order does not affect
    /// the explicit values.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = "ESide")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName = "ESide")]
    public enum ESide
    {

        /// <summary>
        /// Side_None = 8 sits outside 0 to 7, so modular arithmetic over the eight directions never
        /// yields it. default(ESide) is Side_Top (0), not Side_None, so a field that was never set
        /// reads as a real direction.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"Side_None", Value = 8)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Side_None")]
        Side_None = 8,

        /// <summary>
        /// Because the directions run clockwise, the opposite side is (value + 4) % 8: Side_Top 0
        /// gives 4, Side_Bottom; Side_Right 2 gives 6, Side_Left; Side_BottomLeft 5 gives 9 % 8 =
        /// 1, Side_TopRight. One step clockwise is (value + 1) % 8, so Side_TopLeft 7 wraps to 0,
        /// Side_Top.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"Side_Top", Value = 0)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Side_Top")]
        Side_Top = 0,

        [global::ProtoBuf.ProtoEnum(Name = @"Side_TopRight", Value = 1)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Side_TopRight")]
        Side_TopRight = 1,

        /// <summary>
        /// Even values (0, 2, 4, 6) are the four straight sides and odd values (1, 3, 5, 7) are the
        /// diagonals, so value % 2 separates them; Side_None, being 8, would test as straight.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"Side_Right", Value = 2)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Side_Right")]
        Side_Right = 2,

        [global::ProtoBuf.ProtoEnum(Name = @"Side_BottomRight", Value = 3)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Side_BottomRight")]
        Side_BottomRight = 3,

        [global::ProtoBuf.ProtoEnum(Name = @"Side_Bottom", Value = 4)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Side_Bottom")]
        Side_Bottom = 4,

        [global::ProtoBuf.ProtoEnum(Name = @"Side_BottomLeft", Value = 5)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Side_BottomLeft")]
        Side_BottomLeft = 5,

        [global::ProtoBuf.ProtoEnum(Name = @"Side_Left", Value = 6)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Side_Left")]
        Side_Left = 6,

        [global::ProtoBuf.ProtoEnum(Name = @"Side_TopLeft", Value = 7)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Side_TopLeft")]
        Side_TopLeft = 7
    }
    /// <summary>
    /// Eight reward kinds numbered 0 to 7 with no gaps and no "none" member, so
    /// default(ERewardType) is ERT_Currency_Coin: a 0 means a coin reward, not the absence of one.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = "ERewardType")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName = "ERewardType")]
    public enum ERewardType
    {

        [global::ProtoBuf.ProtoEnum(Name = @"ERT_Currency_Coin", Value = 0)]
        [global::System.Xml.Serialization.XmlEnumAttribute("ERT_Currency_Coin")]
        ERT_Currency_Coin = 0,

        [global::ProtoBuf.ProtoEnum(Name = @"ERT_Currency_Public", Value = 1)]
        [global::System.Xml.Serialization.XmlEnumAttribute("ERT_Currency_Public")]
        ERT_Currency_Public = 1,

        [global::ProtoBuf.ProtoEnum(Name = @"ERT_Currency_Life", Value = 2)]
        [global::System.Xml.Serialization.XmlEnumAttribute("ERT_Currency_Life")]
        ERT_Currency_Life = 2,

        /// <summary>
        /// The three booster members are consecutive (3, 4, 5), so value - ERT_Booster_I turns them
        /// into an index 0 to 2; for example, ERT_Booster_III gives 5 - 3 = 2.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"ERT_Booster_I", Value = 3)]
        [global::System.Xml.Serialization.XmlEnumAttribute("ERT_Booster_I")]
        ERT_Booster_I = 3,

        [global::ProtoBuf.ProtoEnum(Name = @"ERT_Booster_II", Value = 4)]
        [global::System.Xml.Serialization.XmlEnumAttribute("ERT_Booster_II")]
        ERT_Booster_II = 4,

        [global::ProtoBuf.ProtoEnum(Name = @"ERT_Booster_III", Value = 5)]
        [global::System.Xml.Serialization.XmlEnumAttribute("ERT_Booster_III")]
        ERT_Booster_III = 5,

        [global::ProtoBuf.ProtoEnum(Name = @"ERT_Hammer", Value = 6)]
        [global::System.Xml.Serialization.XmlEnumAttribute("ERT_Hammer")]
        ERT_Hammer = 6,

        [global::ProtoBuf.ProtoEnum(Name = @"ERT_Stamp", Value = 7)]
        [global::System.Xml.Serialization.XmlEnumAttribute("ERT_Stamp")]
        ERT_Stamp = 7
    }
    /// <summary>
    /// Values 0, 1, 2 and 4 are each zero or a single bit, so they can be combined with | and
    /// tested with &amp;. For example, PF_InfiniteLives | PF_ActiveNewbiesQuest is 1 | 4 = 5, and 5
    /// &amp; PF_UnderConstruction (2) is 0, so that flag is not set. The type carries no [Flags]
    /// attribute, so a combined value such as 5 matches no member name, and ToString prints it as
    /// the number.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = "EPlayerFlag")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName = "EPlayerFlag")]
    public enum EPlayerFlag
    {

        /// <summary>
        /// PF_None = 0 is the empty set and the default. (value &amp; PF_None) is 0 for every
        /// value, so PF_None can only be detected by equality, not by a bit test.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"PF_None", Value = 0)]
        [global::System.Xml.Serialization.XmlEnumAttribute("PF_None")]
        PF_None = 0,

        [global::ProtoBuf.ProtoEnum(Name = @"PF_InfiniteLives", Value = 1)]
        [global::System.Xml.Serialization.XmlEnumAttribute("PF_InfiniteLives")]
        PF_InfiniteLives = 1,

        [global::ProtoBuf.ProtoEnum(Name = @"PF_UnderConstruction", Value = 2)]
        [global::System.Xml.Serialization.XmlEnumAttribute("PF_UnderConstruction")]
        PF_UnderConstruction = 2,
        
        /// <summary>
        /// 4 is the third bit; the next free bit is 8, because 3 already means PF_InfiniteLives
        /// together with PF_UnderConstruction.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"PF_ActiveNewbiesQuest", Value = 4)]
        [global::System.Xml.Serialization.XmlEnumAttribute("PF_ActiveNewbiesQuest")]
        PF_ActiveNewbiesQuest = 4
    }
    /// <summary>
    /// Two states at 1 and 2 with nothing at 0, so a field of this type that was never set is not
    /// CCS_None. Code that means "no state" has to assign CCS_None (1) explicitly.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = "EPlayerCouncilState")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName = "EPlayerCouncilState")]
    public enum EPlayerCouncilState
    {

        [global::ProtoBuf.ProtoEnum(Name = @"CCS_None", Value = 1)]
        [global::System.Xml.Serialization.XmlEnumAttribute("CCS_None")]
        CCS_None = 1,

        [global::ProtoBuf.ProtoEnum(Name = @"CCS_FirstTime", Value = 2)]
        [global::System.Xml.Serialization.XmlEnumAttribute("CCS_FirstTime")]
        CCS_FirstTime = 2
    }
    /// <summary>
    /// SUCCESS is 2000, and every failure code lies in 1001 to 1016, one per member with no gaps.
    /// Success is therefore not zero, and default(ES2CBackCode), which is 0, matches no member at
    /// all.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = "ES2CBackCode")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName = "ES2CBackCode")]
    public enum ES2CBackCode
    {

        /// <summary>
        /// Declared first though it is numerically the largest. A success check has to compare
        /// against 2000, because a test for a nonzero code would also be true for SUCCESS.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"SUCCESS", Value = 2000)]
        [global::System.Xml.Serialization.XmlEnumAttribute("SUCCESS")]
        SUCCESS = 2000,

        /// <summary>
        /// The failure codes start here at 1001 and rise by one per member, so the range 1001 to
        /// 1016 covers every failure and excludes SUCCESS.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"ENCRYPT_CODE_ERROR", Value = 1001)]
        [global::System.Xml.Serialization.XmlEnumAttribute("ENCRYPT_CODE_ERROR")]
        ENCRYPT_CODE_ERROR = 1001,

        [global::ProtoBuf.ProtoEnum(Name = @"PLAYER_HAS_LOCKED", Value = 1002)]
        [global::System.Xml.Serialization.XmlEnumAttribute("PLAYER_HAS_LOCKED")]
        PLAYER_HAS_LOCKED = 1002,

        [global::ProtoBuf.ProtoEnum(Name = @"NAME_HAS_REPEATED", Value = 1003)]
        [global::System.Xml.Serialization.XmlEnumAttribute("NAME_HAS_REPEATED")]
        NAME_HAS_REPEATED = 1003,

        [global::ProtoBuf.ProtoEnum(Name = @"REDEEM_INVALID", Value = 1004)]
        [global::System.Xml.Serialization.XmlEnumAttribute("REDEEM_INVALID")]
        REDEEM_INVALID = 1004,

        [global::ProtoBuf.ProtoEnum(Name = @"FRIEND_HAS_FULL", Value = 1005)]
        [global::System.Xml.Serialization.XmlEnumAttribute("FRIEND_HAS_FULL")]
        FRIEND_HAS_FULL = 1005,

        [global::ProtoBuf.ProtoEnum(Name = @"TODAY_HAS_SIGNED", Value = 1006)]
        [global::System.Xml.Serialization.XmlEnumAttribute("TODAY_HAS_SIGNED")]
        TODAY_HAS_SIGNED = 1006,

        [global::ProtoBuf.ProtoEnum(Name = @"RECHARGE_FAILED", Value = 1007)]
        [global::System.Xml.Serialization.XmlEnumAttribute("RECHARGE_FAILED")]
        RECHARGE_FAILED = 1007,

        [global::ProtoBuf.ProtoEnum(Name = @"NO_RECHARGE_ID", Value = 1008)]
        [global::System.Xml.Serialization.XmlEnumAttribute("NO_RECHARGE_ID")]
        NO_RECHARGE_ID = 1008,

        [global::ProtoBuf.ProtoEnum(Name = @"RECHARGE_HAS_DONE", Value = 1009)]
        [global::System.Xml.Serialization.XmlEnumAttribute("RECHARGE_HAS_DONE")]
        RECHARGE_HAS_DONE = 1009,

        [global::ProtoBuf.ProtoEnum(Name = @"LOGIN_CHECK_ERROR", Value = 1010)]
        [global::System.Xml.Serialization.XmlEnumAttribute("LOGIN_CHECK_ERROR")]
        LOGIN_CHECK_ERROR = 1010,

        [global::ProtoBuf.ProtoEnum(Name = @"SAVE_SILVER_CHECK_ERROR", Value = 1011)]
        [global::System.Xml.Serialization.XmlEnumAttribute("SAVE_SILVER_CHECK_ERROR")]
        SAVE_SILVER_CHECK_ERROR = 1011,

        [global::ProtoBuf.ProtoEnum(Name = @"SAVE_ENERGY_CHECK_ERROR", Value = 1012)]
        [global::System.Xml.Serialization.XmlEnumAttribute("SAVE_ENERGY_CHECK_ERROR")]
        SAVE_ENERGY_CHECK_ERROR = 1012,

        [global::ProtoBuf.ProtoEnum(Name = @"NOTICE_NO_REWARD", Value = 1013)]
        [global::System.Xml.Serialization.XmlEnumAttribute("NOTICE_NO_REWARD")]
        NOTICE_NO_REWARD = 1013,

        [global::ProtoBuf.ProtoEnum(Name = @"NOTICE_REWARD_RECEIVED", Value = 1014)]
        [global::System.Xml.Serialization.XmlEnumAttribute("NOTICE_REWARD_RECEIVED")]
        NOTICE_REWARD_RECEIVED = 1014,

        [global::ProtoBuf.ProtoEnum(Name = @"NO_NOTICE", Value = 1015)]
        [global::System.Xml.Serialization.XmlEnumAttribute("NO_NOTICE")]
        NO_NOTICE = 1015,

        /// <summary>
        /// TOKEN_EXPIRED = 1016 closes the failure range; a new failure taking 1017 keeps the range
        /// contiguous and still below SUCCESS.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"TOKEN_EXPIRED", Value = 1016)]
        [global::System.Xml.Serialization.XmlEnumAttribute("TOKEN_EXPIRED")]
        TOKEN_EXPIRED = 1016
    }

    /// <summary>
    /// Nine anchor points of a 3 by 3 grid, but not numbered row by row. 0 is the centre-middle
    /// point, 1 to 3 run top to bottom down the left column, 4 and 5 are the centre top and bottom,
    /// and 6 to 8 run down the right column. So there is no single division or remainder formula
    /// for row or column: the row is value - 1 in the left column and value - 6 in the right
    /// column, while the centre column's top, middle and bottom are 4, 0 and 5.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = "ETutorialAnchorType")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName = "ETutorialAnchorType")]
    public enum ETutorialAnchorType
    {

        /// <summary>
        /// TA_CenterMiddle is 0, so it is also what an anchor field holds when never set.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"TA_CenterMiddle", Value = 0)]
        [global::System.Xml.Serialization.XmlEnumAttribute("TA_CenterMiddle")]
        TA_CenterMiddle = 0,

        [global::ProtoBuf.ProtoEnum(Name = @"TA_LeftTop", Value = 1)]
        [global::System.Xml.Serialization.XmlEnumAttribute("TA_LeftTop")]
        TA_LeftTop = 1,

        [global::ProtoBuf.ProtoEnum(Name = @"TA_LeftMiddle", Value = 2)]
        [global::System.Xml.Serialization.XmlEnumAttribute("TA_LeftMiddle")]
        TA_LeftMiddle = 2,

        [global::ProtoBuf.ProtoEnum(Name = @"TA_LeftBottom", Value = 3)]
        [global::System.Xml.Serialization.XmlEnumAttribute("TA_LeftBottom")]
        TA_LeftBottom = 3,

        [global::ProtoBuf.ProtoEnum(Name = @"TA_CenterTop", Value = 4)]
        [global::System.Xml.Serialization.XmlEnumAttribute("TA_CenterTop")]
        TA_CenterTop = 4,

        [global::ProtoBuf.ProtoEnum(Name = @"TA_CenterBottom", Value = 5)]
        [global::System.Xml.Serialization.XmlEnumAttribute("TA_CenterBottom")]
        TA_CenterBottom = 5,
        
        [global::ProtoBuf.ProtoEnum(Name = @"TA_RightTop", Value = 6)]
        [global::System.Xml.Serialization.XmlEnumAttribute("TA_RightTop")]
        TA_RightTop = 6,

        [global::ProtoBuf.ProtoEnum(Name = @"TA_RightMiddle", Value = 7)]
        [global::System.Xml.Serialization.XmlEnumAttribute("TA_RightMiddle")]
        TA_RightMiddle = 7,

        [global::ProtoBuf.ProtoEnum(Name = @"TA_RightBottom", Value = 8)]
        [global::System.Xml.Serialization.XmlEnumAttribute("TA_RightBottom")]
        TA_RightBottom = 8
    }

    /// <summary>
    /// Three timer kinds numbered 0 to 2, with TT_None at 0 as the default.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = "ETimerType")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName = "ETimerType")]
    public enum ETimerType
    {

        [global::ProtoBuf.ProtoEnum(Name = @"TT_None", Value = 0)]
        [global::System.Xml.Serialization.XmlEnumAttribute("TT_None")]
        TT_None = 0,

        [global::ProtoBuf.ProtoEnum(Name = @"TT_Normal", Value = 1)]
        [global::System.Xml.Serialization.XmlEnumAttribute("TT_Normal")]
        TT_Normal = 1,

        [global::ProtoBuf.ProtoEnum(Name = @"TT_AutoRestart", Value = 2)]
        [global::System.Xml.Serialization.XmlEnumAttribute("TT_AutoRestart")]
        TT_AutoRestart = 2
    }

    /// <summary>
    /// Six event kinds numbered 0 to 5 with no "none" member, so default(EPlayerEventType) is
    /// PE_NewBuilding, and a 0 read from data cannot be told apart from an unset field.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = "EPlayerEventType")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName = "EPlayerEventType")]
    public enum EPlayerEventType
    {

        [global::ProtoBuf.ProtoEnum(Name = @"PE_NewBuilding", Value = 0)]
        [global::System.Xml.Serialization.XmlEnumAttribute("PE_NewBuilding")]
        PE_NewBuilding = 0,

        [global::ProtoBuf.ProtoEnum(Name = @"PE_NewCharacter", Value = 1)]
        [global::System.Xml.Serialization.XmlEnumAttribute("PE_NewCharacter")]
        PE_NewCharacter = 1,

        [global::ProtoBuf.ProtoEnum(Name = @"PE_NewTownhall", Value = 2)]
        [global::System.Xml.Serialization.XmlEnumAttribute("PE_NewTownhall")]
        PE_NewTownhall = 2,

        [global::ProtoBuf.ProtoEnum(Name = @"PE_NewCharacterPivotal", Value = 3)]
        [global::System.Xml.Serialization.XmlEnumAttribute("PE_NewCharacterPivotal")]
        PE_NewCharacterPivotal = 3,

        [global::ProtoBuf.ProtoEnum(Name = @"PE_NewPublicArea", Value = 4)]
        [global::System.Xml.Serialization.XmlEnumAttribute("PE_NewPublicArea")]
        PE_NewPublicArea = 4,

        [global::ProtoBuf.ProtoEnum(Name = @"PE_NewBluePrint", Value = 5)]
        [global::System.Xml.Serialization.XmlEnumAttribute("PE_NewBluePrint")]
        PE_NewBluePrint = 5
    }

    /// <summary>
    /// Task_None takes 0 and is the default; the five task kinds follow at 1 to 5 with no gaps.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = "ETaskType")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName = "ETaskType")]
    public enum ETaskType
    {

        [global::ProtoBuf.ProtoEnum(Name = @"Task_None", Value = 0)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Task_None")]
        Task_None = 0,

        [global::ProtoBuf.ProtoEnum(Name = @"Task_Milestone", Value = 1)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Task_Milestone")]
        Task_Milestone = 1,

        [global::ProtoBuf.ProtoEnum(Name = @"Task_Quest", Value = 2)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Task_Quest")]
        Task_Quest = 2,

        [global::ProtoBuf.ProtoEnum(Name = @"Task_SceneBehavior", Value = 3)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Task_SceneBehavior")]
        Task_SceneBehavior = 3,

        [global::ProtoBuf.ProtoEnum(Name = @"Task_Dialog", Value = 4)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Task_Dialog")]
        Task_Dialog = 4,

        [global::ProtoBuf.ProtoEnum(Name = @"Task_Achievement", Value = 5)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Task_Achievement")]
        Task_Achievement = 5
    }

    /// <summary>
    /// Four states numbered 0 to 3 in the order their names are listed. Any comparison of these
    /// states with &lt; or &gt; relies on that numbering, so a new state placed between two others
    /// needs a number that keeps the order without reusing one already stored.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = "ETaskXState")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName = "ETaskXState")]
    public enum ETaskXState
    {

        [global::ProtoBuf.ProtoEnum(Name = @"TS_None", Value = 0)]
        [global::System.Xml.Serialization.XmlEnumAttribute("TS_None")]
        TS_None = 0,

        [global::ProtoBuf.ProtoEnum(Name = @"TS_Actived", Value = 1)]
        [global::System.Xml.Serialization.XmlEnumAttribute("TS_Actived")]
        TS_Actived = 1,

        [global::ProtoBuf.ProtoEnum(Name = @"TS_Began", Value = 2)]
        [global::System.Xml.Serialization.XmlEnumAttribute("TS_Began")]
        TS_Began = 2,

        [global::ProtoBuf.ProtoEnum(Name = @"TS_Completed", Value = 3)]
        [global::System.Xml.Serialization.XmlEnumAttribute("TS_Completed")]
        TS_Completed = 3
    }

    /// <summary>
    /// Six step states numbered 0 to 5 with no gaps. The two waiting states, 2 and 3, lie between
    /// Step_Began (1) and Step_ConfirmReward (4), so an ordered comparison puts both waits after
    /// the start and before the reward.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = "ETaskStepState")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName = "ETaskStepState")]
    public enum ETaskStepState
    {
        [global::ProtoBuf.ProtoEnum(Name = @"Step_None", Value = 0)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Step_None")]
        Step_None = 0,
        
        [global::ProtoBuf.ProtoEnum(Name = @"Step_Began", Value = 1)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Step_Began")]
        Step_Began = 1,

        /// <summary>
        /// Step_WaitSubTask and Step_WaitTimer are neighbours with values 2 and 3. Neither one is
        /// ordered as coming before the other in any way the enum itself enforces; only their
        /// numbers differ.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"Step_WaitSubTask", Value = 2)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Step_WaitSubTask")]
        Step_WaitSubTask = 2,

        [global::ProtoBuf.ProtoEnum(Name = @"Step_WaitTimer", Value = 3)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Step_WaitTimer")]
        Step_WaitTimer = 3,

        [global::ProtoBuf.ProtoEnum(Name = @"Step_ConfirmReward", Value = 4)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Step_ConfirmReward")]
        Step_ConfirmReward = 4,

        [global::ProtoBuf.ProtoEnum(Name = @"Step_Completed", Value = 5)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Step_Completed")]
        Step_Completed = 5
    }

    /// <summary>
    /// Fourteen events in sparse blocks: 0, 10, 100 and 101, 111, and 800 to 808. Because of the
    /// gaps, the values cannot serve as array indices or be walked from 0 to the largest.
    /// Enum.GetValues returns only the fourteen defined members.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = "ETriggerEvent")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName = "ETriggerEvent")]
    public enum ETriggerEvent
    {

        [global::ProtoBuf.ProtoEnum(Name = @"Event_None", Value = 0)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Event_None")]
        Event_None = 0,

        /// <summary>
        /// 10 stands apart from the other blocks, and nothing else lies between Event_None (0) and
        /// the 100 block.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"Event_ReportOnlinePlayers", Value = 10)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Event_ReportOnlinePlayers")]
        Event_ReportOnlinePlayers = 10,

        [global::ProtoBuf.ProtoEnum(Name = @"Event_GameShareDone", Value = 100)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Event_GameShareDone")]
        Event_GameShareDone = 100,

        [global::ProtoBuf.ProtoEnum(Name = @"Event_PlayAdVideoDone", Value = 101)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Event_PlayAdVideoDone")]
        Event_PlayAdVideoDone = 101,

        [global::ProtoBuf.ProtoEnum(Name = @"Event_ContinueLogin", Value = 111)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Event_ContinueLogin")]
        Event_ContinueLogin = 111,

        /// <summary>
        /// The 800 block is contiguous from 800 to 808, so a range test 800 &lt;= value &lt;= 808
        /// selects exactly these nine members, Event_SpendStar included.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"Event_SpendStar", Value = 800)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Event_SpendStar")]
        Event_SpendStar = 800,

        [global::ProtoBuf.ProtoEnum(Name = @"Event_TaskCompleted", Value = 801)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Event_TaskCompleted")]
        Event_TaskCompleted = 801,

        [global::ProtoBuf.ProtoEnum(Name = @"Event_ActiveTask", Value = 802)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Event_ActiveTask")]
        Event_ActiveTask = 802,

        [global::ProtoBuf.ProtoEnum(Name = @"Event_TaskSubStepCompleted", Value = 803)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Event_TaskSubStepCompleted")]
        Event_TaskSubStepCompleted = 803,

        [global::ProtoBuf.ProtoEnum(Name = @"Event_SubTaskCompleted", Value = 804)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Event_SubTaskCompleted")]
        Event_SubTaskCompleted = 804,

        [global::ProtoBuf.ProtoEnum(Name = @"Event_TaskProgressPoint", Value = 805)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Event_TaskProgressPoint")]
        Event_TaskProgressPoint = 805,

        [global::ProtoBuf.ProtoEnum(Name = @"Event_DialogStart", Value = 806)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Event_DialogStart")]
        Event_DialogStart = 806,

        [global::ProtoBuf.ProtoEnum(Name = @"Event_BehaviorFinished", Value = 807)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Event_BehaviorFinished")]
        Event_BehaviorFinished = 807,

        /// <summary>
        /// Event_TaskConfirmReward = 808 ends the 800 block; a new member there would take 809 to
        /// keep the range test above covering the whole block.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"Event_TaskConfirmReward", Value = 808)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Event_TaskConfirmReward")]
        Event_TaskConfirmReward = 808
    }

    /// <summary>
    /// Seventeen expressions numbered 0 to 16 with no gaps, with Anim_None at 0 as the default.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = "ETalkAnim")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName = "ETalkAnim")]
    public enum ETalkAnim
    {

        [global::ProtoBuf.ProtoEnum(Name = @"Anim_None", Value = 0)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Anim_None")]
        Anim_None = 0,

        [global::ProtoBuf.ProtoEnum(Name = @"Anim_Neutral", Value = 1)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Anim_Neutral")]
        Anim_Neutral = 1,

        [global::ProtoBuf.ProtoEnum(Name = @"Anim_Happy", Value = 2)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Anim_Happy")]
        Anim_Happy = 2,

        /// <summary>
        /// The ProtoEnum and XmlEnum strings repeat the member name exactly as spelled, so the XML
        /// text for this value is Anim_Surpirsed. Changing the spelling in the attribute changes
        /// which XML text is accepted.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"Anim_Surpirsed", Value = 3)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Anim_Surpirsed")]
        Anim_Surpirsed = 3,

        [global::ProtoBuf.ProtoEnum(Name = @"Anim_Worried", Value = 4)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Anim_Worried")]
        Anim_Worried = 4,

        [global::ProtoBuf.ProtoEnum(Name = @"Anim_Sad", Value = 5)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Anim_Sad")]
        Anim_Sad = 5,

        [global::ProtoBuf.ProtoEnum(Name = @"Anim_Angry", Value = 6)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Anim_Angry")]
        Anim_Angry = 6,

        [global::ProtoBuf.ProtoEnum(Name = @"Anim_Tired", Value = 7)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Anim_Tired")]
        Anim_Tired = 7,

        [global::ProtoBuf.ProtoEnum(Name = @"Anim_Annoyed", Value = 8)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Anim_Annoyed")]
        Anim_Annoyed = 8,

        [global::ProtoBuf.ProtoEnum(Name = @"Anim_Smug", Value = 9)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Anim_Smug")]
        Anim_Smug = 9,

        [global::ProtoBuf.ProtoEnum(Name = @"Anim_Frantic", Value = 10)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Anim_Frantic")]
        Anim_Frantic = 10,

        [global::ProtoBuf.ProtoEnum(Name = @"Anim_Bored", Value = 11)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Anim_Bored")]
        Anim_Bored = 11,

        [global::ProtoBuf.ProtoEnum(Name = @"Anim_Confused", Value = 12)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Anim_Confused")]
        Anim_Confused = 12,

        /// <summary>
        /// As with value 3, the XML text is the name exactly as spelled here, Anim_Detemined, and
        /// has to stay so for XML that already holds it to read back.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"Anim_Detemined", Value = 13)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Anim_Detemined")]
        Anim_Detemined = 13,

        [global::ProtoBuf.ProtoEnum(Name = @"Anim_Thoughtful", Value = 14)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Anim_Thoughtful")]
        Anim_Thoughtful = 14,

        [global::ProtoBuf.ProtoEnum(Name = @"Anim_Geeky", Value = 15)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Anim_Geeky")]
        Anim_Geeky = 15,

        [global::ProtoBuf.ProtoEnum(Name = @"Anim_Shy", Value = 16)]
        [global::System.Xml.Serialization.XmlEnumAttribute("Anim_Shy")]
        Anim_Shy = 16
    }

    /// <summary>
    /// Five payment states numbered 0 to 4 with no gaps. PST_None at 0 is the default, so a status
    /// that was never set reads as PST_None rather than as any result.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = "EPayStatusType")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName = "EPayStatusType")]
    public enum EPayStatusType
    {

        [global::ProtoBuf.ProtoEnum(Name = @"PST_None", Value = 0)]
        [global::System.Xml.Serialization.XmlEnumAttribute("PST_None")]
        PST_None = 0,

        [global::ProtoBuf.ProtoEnum(Name = @"PST_Success", Value = 1)]
        [global::System.Xml.Serialization.XmlEnumAttribute("PST_Success")]
        PST_Success = 1,

        [global::ProtoBuf.ProtoEnum(Name = @"PST_Unfinished", Value = 2)]
        [global::System.Xml.Serialization.XmlEnumAttribute("PST_Unfinished")]
        PST_Unfinished = 2,

        [global::ProtoBuf.ProtoEnum(Name = @"PST_Nonexistent", Value = 3)]
        [global::System.Xml.Serialization.XmlEnumAttribute("PST_Nonexistent")]
        PST_Nonexistent = 3,
        
        [global::ProtoBuf.ProtoEnum(Name = @"PST_Processed", Value = 4)]
        [global::System.Xml.Serialization.XmlEnumAttribute("PST_Processed")]
        PST_Processed = 4
    }

    /// <summary>
    /// Six mail operations numbered 0 to 5 with no gaps, with S_None at 0 as the default value.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = "ESSMailOperatorType")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName = "ESSMailOperatorType")]
    public enum ESSMailOperatorType
    {

        [global::ProtoBuf.ProtoEnum(Name = @"S_None", Value = 0)]
        [global::System.Xml.Serialization.XmlEnumAttribute("S_None")]
        S_None = 0,

        /// <summary>
        /// S_Add, S_ChangeStat and S_Del hold 1 to 3, and the two requests S_AskList and S_AskMail
        /// follow at 4 and 5. A new operation would take 6 so that stored numbers keep their
        /// meaning.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"S_Add", Value = 1)]
        [global::System.Xml.Serialization.XmlEnumAttribute("S_Add")]
        S_Add = 1,

        [global::ProtoBuf.ProtoEnum(Name = @"S_ChangeStat", Value = 2)]
        [global::System.Xml.Serialization.XmlEnumAttribute("S_ChangeStat")]
        S_ChangeStat = 2,

        [global::ProtoBuf.ProtoEnum(Name = @"S_Del", Value = 3)]
        [global::System.Xml.Serialization.XmlEnumAttribute("S_Del")]
        S_Del = 3,

        [global::ProtoBuf.ProtoEnum(Name = @"S_AskList", Value = 4)]
        [global::System.Xml.Serialization.XmlEnumAttribute("S_AskList")]
        S_AskList = 4,

        [global::ProtoBuf.ProtoEnum(Name = @"S_AskMail", Value = 5)]
        [global::System.Xml.Serialization.XmlEnumAttribute("S_AskMail")]
        S_AskMail = 5
    }
}
