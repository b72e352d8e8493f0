/*
 * Defines enumerations that protobuf-net and XmlSerializer can both write and read. Every member
 * has a ProtoEnum attribute that repeats its C# name and number, and an XmlEnum attribute that
 * repeats its name. The integer is what goes into protobuf messages, and the name text is what
 * goes into XML. Saved or sent data holds those numbers and names. Changing a Value or an XmlEnum
 * string therefore stops older data from reading back as the same member. A new member with an
 * unused number leaves existing members unaffected.
 */
using System.Xml.Serialization;
using ProtoBuf;
using SelbeRix.Config;

namespace SelbeRix.Config
{
	/// <summary>
	/// Numbers run from 0 to 3 with no gaps. A field that is never set, or
	/// default(ECollectDisplayType), holds 0 and so reads as Collect_Fly.
	/// </summary>
	[ProtoContract(Name="ECollectDisplayType")]
	[XmlType(TypeName = "ECollectDisplayType")] 
	public enum ECollectDisplayType
	{
		[ProtoEnum(Name = "Collect_Fly", Value = 0)]
		[XmlEnum("Collect_Fly")]
		Collect_Fly = 0,
		[ProtoEnum(Name = "Collect_NoAnim", Value = 1)]
		[XmlEnum("Collect_NoAnim")]
		Collect_NoAnim = 1,
		[ProtoEnum(Name = "Collect_AnimThenFly", Value = 2)]
		[XmlEnum("Collect_AnimThenFly")]
		Collect_AnimThenFly = 2,
		[ProtoEnum(Name = "Collect_Custom", Value = 3)]
		[XmlEnum("Collect_Custom")]
		Collect_Custom = 3,
	}
	/// <summary>
	/// Zero is reserved for Color_None, so the default value means no color. The seven named colors
	/// take 1 through 7 in declaration order.
	/// </summary>
	[ProtoContract(Name="EColor")]
	[XmlType(TypeName = "EColor")] 
	public enum EColor
	{
		[ProtoEnum(Name = "Color_None", Value = 0)]
		[XmlEnum("Color_None")]
		Color_None = 0,
		[ProtoEnum(Name = "Color_Red", Value = 1)]
		[XmlEnum("Color_Red")]
		Color_Red = 1,
		[ProtoEnum(Name = "Color_Green", Value = 2)]
		[XmlEnum("Color_Green")]
		Color_Green = 2,
		[ProtoEnum(Name = "Color_Yellow", Value = 3)]
		[XmlEnum("Color_Yellow")]
		Color_Yellow = 3,
		[ProtoEnum(Name = "Color_Blue", Value = 4)]
		[XmlEnum("Color_Blue")]
		Color_Blue = 4,
		[ProtoEnum(Name = "Color_Pink", Value = 5)]
		[XmlEnum("Color_Pink")]
		Color_Pink = 5,
		[ProtoEnum(Name = "Color_Purple", Value = 6)]
		[XmlEnum("Color_Purple")]
		Color_Purple = 6,
		[ProtoEnum(Name = "Color_Orange", Value = 7)]
		[XmlEnum("Color_Orange")]
		Color_Orange = 7,
	}
	/// <summary>
	/// Numbers 1, 7 and 10 are not assigned, so values are not contiguous and cannot serve as array
	/// indexes or as a 0-to-max loop range. For example, (ECouncilMemberOperation)7 compiles but
	/// matches no named member.
	/// </summary>
	[ProtoContract(Name="ECouncilMemberOperation")]
	[XmlType(TypeName = "ECouncilMemberOperation")] 
	public enum ECouncilMemberOperation
	{
		[ProtoEnum(Name = "COP_None", Value = 0)]
		[XmlEnum("COP_None")]
		COP_None = 0,
		[ProtoEnum(Name = "COP_Create", Value = 2)]
		[XmlEnum("COP_Create")]
		COP_Create = 2,
		[ProtoEnum(Name = "COP_Join", Value = 3)]
		[XmlEnum("COP_Join")]
		COP_Join = 3,
		[ProtoEnum(Name = "COP_Quit", Value = 4)]
		[XmlEnum("COP_Quit")]
		COP_Quit = 4,
		[ProtoEnum(Name = "COP_EditInfo", Value = 5)]
		[XmlEnum("COP_EditInfo")]
		COP_EditInfo = 5,
		[ProtoEnum(Name = "COP_ChangeOpenType", Value = 6)]
		[XmlEnum("COP_ChangeOpenType")]
		COP_ChangeOpenType = 6,
		[ProtoEnum(Name = "COP_Leave", Value = 8)]
		[XmlEnum("COP_Leave")]
		COP_Leave = 8,
		[ProtoEnum(Name = "COP_Kickout", Value = 9)]
		[XmlEnum("COP_Kickout")]
		COP_Kickout = 9,
		/// <summary>
		/// The protobuf name and the XML text of this member are both the literal COP_. Renaming
		/// the C# member alone keeps that text and the number 11, so stored data still reads back
		/// as this member.
		/// </summary>
		[ProtoEnum(Name = "COP_", Value = 11)]
		[XmlEnum("COP_")]
		COP_ = 11,
		[ProtoEnum(Name = "COP_GrantPrivilege", Value = 12)]
		[XmlEnum("COP_GrantPrivilege")]
		COP_GrantPrivilege = 12,
	}
	/// <summary>
	/// Title_None at 0 is what an unset title holds. Leader and Manager take 1 and 2.
	/// </summary>
	[ProtoContract(Name="ECouncilTitle")]
	[XmlType(TypeName = "ECouncilTitle")] 
	public enum ECouncilTitle
	{
		[ProtoEnum(Name = "Title_None", Value = 0)]
		[XmlEnum("Title_None")]
		Title_None = 0,
		[ProtoEnum(Name = "Title_Leader", Value = 1)]
		[XmlEnum("Title_Leader")]
		Title_Leader = 1,
		[ProtoEnum(Name = "Title_Manager", Value = 2)]
		[XmlEnum("Title_Manager")]
		Title_Manager = 2,
	}
	/// <summary>
	/// Only Council_None is declared, so every zero or default value maps to it. Any other number
	/// read from data has no named member.
	/// </summary>
	[ProtoContract(Name="ECouncilType")]
	[XmlType(TypeName = "ECouncilType")] 
	public enum ECouncilType
	{
		[ProtoEnum(Name = "Council_None", Value = 0)]
		[XmlEnum("Council_None")]
		Council_None = 0,
	}
	/// <summary>
	/// Numbers 0 to 4 are contiguous. The names overlap with EItemType but the numbers do not all
	/// line up. Currency_Coin and Item_Coin are both 2, and the Public members are both 4, but
	/// Currency_Task is 1 while Item_Task is 3. A plain numeric cast between the two enums
	/// therefore turns Currency_Task into Item_ParentProgress.
	/// </summary>
	[ProtoContract(Name="ECurrencyXType")]
	[XmlType(TypeName = "ECurrencyXType")] 
	public enum ECurrencyXType
	{
		[ProtoEnum(Name = "Currency_None", Value = 0)]
		[XmlEnum("Currency_None")]
		Currency_None = 0,
		[ProtoEnum(Name = "Currency_Task", Value = 1)]
		[XmlEnum("Currency_Task")]
		Currency_Task = 1,
		[ProtoEnum(Name = "Currency_Coin", Value = 2)]
		[XmlEnum("Currency_Coin")]
		Currency_Coin = 2,
		[ProtoEnum(Name = "Currency_Heart", Value = 3)]
		[XmlEnum("Currency_Heart")]
		Currency_Heart = 3,
		[ProtoEnum(Name = "Currency_Public", Value = 4)]
		[XmlEnum("Currency_Public")]
		Currency_Public = 4,
	}
	/// <summary>
	/// Loc_None at 0 is the default. Bubble and Front take 1 and 2.
	/// </summary>
	[ProtoContract(Name="EDialogLocation")]
	[XmlType(TypeName = "EDialogLocation")] 
	public enum EDialogLocation
	{
		[ProtoEnum(Name = "Loc_None", Value = 0)]
		[XmlEnum("Loc_None")]
		Loc_None = 0,
		[ProtoEnum(Name = "Loc_Bubble", Value = 1)]
		[XmlEnum("Loc_Bubble")]
		Loc_Bubble = 1,
		[ProtoEnum(Name = "Loc_Front", Value = 2)]
		[XmlEnum("Loc_Front")]
		Loc_Front = 2,
	}
	/// <summary>
	/// Numbers 0 to 5 are contiguous, and FOT_None is the default held by an unset field.
	/// </summary>
	[ProtoContract(Name="EFriendOpType")]
	[XmlType(TypeName = "EFriendOpType")] 
	public enum EFriendOpType
	{
		[ProtoEnum(Name = "FOT_None", Value = 0)]
		[XmlEnum("FOT_None")]
		FOT_None = 0,
		[ProtoEnum(Name = "FOT_Add", Value = 1)]
		[XmlEnum("FOT_Add")]
		FOT_Add = 1,
		[ProtoEnum(Name = "FOT_Ask", Value = 2)]
		[XmlEnum("FOT_Ask")]
		FOT_Ask = 2,
		[ProtoEnum(Name = "FOT_Tell", Value = 3)]
		[XmlEnum("FOT_Tell")]
		FOT_Tell = 3,
		[ProtoEnum(Name = "FOT_FBFriendInfo", Value = 4)]
		[XmlEnum("FOT_FBFriendInfo")]
		FOT_FBFriendInfo = 4,
		[ProtoEnum(Name = "FOT_Recommend", Value = 5)]
		[XmlEnum("FOT_Recommend")]
		FOT_Recommend = 5,
	}
	/// <summary>
	/// FT_None at 0 is the default. The other three kinds take 1 to 3.
	/// </summary>
	[ProtoContract(Name="EFriendType")]
	[XmlType(TypeName = "EFriendType")] 
	public enum EFriendType
	{
		[ProtoEnum(Name = "FT_None", Value = 0)]
		[XmlEnum("FT_None")]
		FT_None = 0,
		[ProtoEnum(Name = "FT_FaceBook", Value = 1)]
		[XmlEnum("FT_FaceBook")]
		FT_FaceBook = 1,
		[ProtoEnum(Name = "FT_Game", Value = 2)]
		[XmlEnum("FT_Game")]
		FT_Game = 2,
		[ProtoEnum(Name = "FT_Council", Value = 3)]
		[XmlEnum("FT_Council")]
		FT_Council = 3,
	}
	/// <summary>
	/// The goal areas are numbered so that Area_GoalN has value N for N from 1 to 3. The booster
	/// areas are offset by four: Area_Booster1 is 5 and Area_Booster2 is 6. Area_Hero closes the
	/// list at 7.
	/// </summary>
	[ProtoContract(Name="EHighlightArea")]
	[XmlType(TypeName = "EHighlightArea")] 
	public enum EHighlightArea
	{
		[ProtoEnum(Name = "Area_None", Value = 0)]
		[XmlEnum("Area_None")]
		Area_None = 0,
		[ProtoEnum(Name = "Area_Goal1", Value = 1)]
		[XmlEnum("Area_Goal1")]
		Area_Goal1 = 1,
		[ProtoEnum(Name = "Area_Goal2", Value = 2)]
		[XmlEnum("Area_Goal2")]
		Area_Goal2 = 2,
		[ProtoEnum(Name = "Area_Goal3", Value = 3)]
		[XmlEnum("Area_Goal3")]
		Area_Goal3 = 3,
		[ProtoEnum(Name = "Area_Moves", Value = 4)]
		[XmlEnum("Area_Moves")]
		Area_Moves = 4,
		[ProtoEnum(Name = "Area_Booster1", Value = 5)]
		[XmlEnum("Area_Booster1")]
		Area_Booster1 = 5,
		[ProtoEnum(Name = "Area_Booster2", Value = 6)]
		[XmlEnum("Area_Booster2")]
		Area_Booster2 = 6,
		[ProtoEnum(Name = "Area_Hero", Value = 7)]
		[XmlEnum("Area_Hero")]
		Area_Hero = 7,
	}
	/// <summary>
	/// Item_None at 0 is the default. The numbers run without gaps up to Item_Booster at 5. See
	/// ECurrencyXType for how the shared names map to different numbers.
	/// </summary>
	[ProtoContract(Name="EItemType")]
	[XmlType(TypeName = "EItemType")] 
	public enum EItemType
	{
		[ProtoEnum(Name = "Item_None", Value = 0)]
		[XmlEnum("Item_None")]
		Item_None = 0,
		[ProtoEnum(Name = "Item_ParentProgress", Value = 1)]
		[XmlEnum("Item_ParentProgress")]
		Item_ParentProgress = 1,
		[ProtoEnum(Name = "Item_Coin", Value = 2)]
		[XmlEnum("Item_Coin")]
		Item_Coin = 2,
		[ProtoEnum(Name = "Item_Task", Value = 3)]
		[XmlEnum("Item_Task")]
		Item_Task = 3,
		[ProtoEnum(Name = "Item_Public", Value = 4)]
		[XmlEnum("Item_Public")]
		Item_Public = 4,
		[ProtoEnum(Name = "Item_Booster", Value = 5)]
		[XmlEnum("Item_Booster")]
		Item_Booster = 5,
	}
	/// <summary>
	/// Only two values exist. KC_Normal at 0 is what an unset field holds.
	/// </summary>
	[ProtoContract(Name="EKiteTargetCellType")]
	[XmlType(TypeName = "EKiteTargetCellType")] 
	public enum EKiteTargetCellType
	{
		[ProtoEnum(Name = "KC_Normal", Value = 0)]
		[XmlEnum("KC_Normal")]
		KC_Normal = 0,
		[ProtoEnum(Name = "KC_Infection", Value = 1)]
		[XmlEnum("KC_Infection")]
		KC_Infection = 1,
	}
	/// <summary>
	/// No member has the value 0, and numbering starts at KR_AND = 1. A field never assigned, or
	/// default(EKiteTargetRelation), therefore holds 0, which matches no name. Enum.IsDefined
	/// returns false for it, and ToString yields "0".
	/// </summary>
	[ProtoContract(Name="EKiteTargetRelation")]
	[XmlType(TypeName = "EKiteTargetRelation")] 
	public enum EKiteTargetRelation
	{
		[ProtoEnum(Name = "KR_AND", Value = 1)]
		[XmlEnum("KR_AND")]
		KR_AND = 1,
		[ProtoEnum(Name = "KR_OR", Value = 2)]
		[XmlEnum("KR_OR")]
		KR_OR = 2,
		[ProtoEnum(Name = "KR_Greater", Value = 3)]
		[XmlEnum("KR_Greater")]
		KR_Greater = 3,
		[ProtoEnum(Name = "KR_Equal", Value = 4)]
		[XmlEnum("KR_Equal")]
		KR_Equal = 4,
		[ProtoEnum(Name = "KR_HeroPower", Value = 5)]
		[XmlEnum("KR_HeroPower")]
		KR_HeroPower = 5,
	}
	/// <summary>
	/// KT_None at 0 is the default, and the numbers are contiguous up to KT_AntiChips at 5.
	/// </summary>
	[ProtoContract(Name="EKiteTargetType")]
	[XmlType(TypeName = "EKiteTargetType")] 
	public enum EKiteTargetType
	{
		[ProtoEnum(Name = "KT_None", Value = 0)]
		[XmlEnum("KT_None")]
		KT_None = 0,
		[ProtoEnum(Name = "KT_Chips", Value = 1)]
		[XmlEnum("KT_Chips")]
		KT_Chips = 1,
		[ProtoEnum(Name = "KT_Collection", Value = 2)]
		[XmlEnum("KT_Collection")]
		KT_Collection = 2,
		[ProtoEnum(Name = "KT_Distance", Value = 3)]
		[XmlEnum("KT_Distance")]
		KT_Distance = 3,
		[ProtoEnum(Name = "KT_Goal", Value = 4)]
		[XmlEnum("KT_Goal")]
		KT_Goal = 4,
		[ProtoEnum(Name = "KT_AntiChips", Value = 5)]
		[XmlEnum("KT_AntiChips")]
		KT_AntiChips = 5,
	}
	/// <summary>
	/// Numbers 0 to 5 follow declaration order, with Level_None as the default. Comparing states
	/// with &lt; or &gt; compares these integers, so reordering values would change such
	/// comparisons.
	/// </summary>
	[ProtoContract(Name="ELevelState")]
	[XmlType(TypeName = "ELevelState")] 
	public enum ELevelState
	{
		[ProtoEnum(Name = "Level_None", Value = 0)]
		[XmlEnum("Level_None")]
		Level_None = 0,
		[ProtoEnum(Name = "Level_SelectHero", Value = 1)]
		[XmlEnum("Level_SelectHero")]
		Level_SelectHero = 1,
		[ProtoEnum(Name = "Level_Tutorial", Value = 2)]
		[XmlEnum("Level_Tutorial")]
		Level_Tutorial = 2,
		[ProtoEnum(Name = "Level_Play", Value = 3)]
		[XmlEnum("Level_Play")]
		Level_Play = 3,
		[ProtoEnum(Name = "Level_Pass", Value = 4)]
		[XmlEnum("Level_Pass")]
		Level_Pass = 4,
		[ProtoEnum(Name = "Level_Failed", Value = 5)]
		[XmlEnum("Level_Failed")]
		Level_Failed = 5,
	}
	/// <summary>
	/// The member at 2 is spelled MOT_Expired in C#, in its protobuf name and in its XML text.
	/// Parsing by name must use that exact spelling, not an MGB_ form. EMailOperatorType also uses
	/// the MOT_ prefix, but it declares no member of this name.
	/// </summary>
	[ProtoContract(Name="EMailGetBackType")]
	[XmlType(TypeName = "EMailGetBackType")] 
	public enum EMailGetBackType
	{
		[ProtoEnum(Name = "MGB_None", Value = 0)]
		[XmlEnum("MGB_None")]
		MGB_None = 0,
		[ProtoEnum(Name = "MGB_Success", Value = 1)]
		[XmlEnum("MGB_Success")]
		MGB_Success = 1,
		/// <summary>
		/// This member's number is 2. EMailOperatorType.MOT_Receive also has the value 2, so an
		/// integer copied across the two enums changes meaning.
		/// </summary>
		[ProtoEnum(Name = "MOT_Expired", Value = 2)]
		[XmlEnum("MOT_Expired")]
		MOT_Expired = 2,
	}
	/// <summary>
	/// MOT_None at 0 is the default, and Ask, Receive and Del take 1 to 3.
	/// </summary>
	[ProtoContract(Name="EMailOperatorType")]
	[XmlType(TypeName = "EMailOperatorType")] 
	public enum EMailOperatorType
	{
		[ProtoEnum(Name = "MOT_None", Value = 0)]
		[XmlEnum("MOT_None")]
		MOT_None = 0,
		[ProtoEnum(Name = "MOT_Ask", Value = 1)]
		[XmlEnum("MOT_Ask")]
		MOT_Ask = 1,
		[ProtoEnum(Name = "MOT_Receive", Value = 2)]
		[XmlEnum("MOT_Receive")]
		MOT_Receive = 2,
		[ProtoEnum(Name = "MOT_Del", Value = 3)]
		[XmlEnum("MOT_Del")]
		MOT_Del = 3,
	}
	/// <summary>
	/// MST_None at 0 is the default. Normal and Locked take 1 and 2.
	/// </summary>
	[ProtoContract(Name="EMailStatType")]
	[XmlType(TypeName = "EMailStatType")] 
	public enum EMailStatType
	{
		[ProtoEnum(Name = "MST_None", Value = 0)]
		[XmlEnum("MST_None")]
		MST_None = 0,
		[ProtoEnum(Name = "MST_Normal", Value = 1)]
		[XmlEnum("MST_Normal")]
		MST_Normal = 1,
		[ProtoEnum(Name = "MST_Locked", Value = 2)]
		[XmlEnum("MST_Locked")]
		MST_Locked = 2,
	}
	/// <summary>
	/// Numbers 0 to 10 are contiguous, with MT_None as the default. The council notice members sit
	/// together at 4 through 8.
	/// </summary>
	[ProtoContract(Name="EMailType")]
	[XmlType(TypeName = "EMailType")] 
	public enum EMailType
	{
		[ProtoEnum(Name = "MT_None", Value = 0)]
		[XmlEnum("MT_None")]
		MT_None = 0,
		[ProtoEnum(Name = "MT_FriendApply", Value = 1)]
		[XmlEnum("MT_FriendApply")]
		MT_FriendApply = 1,
		[ProtoEnum(Name = "MT_FriendAgreed", Value = 2)]
		[XmlEnum("MT_FriendAgreed")]
		MT_FriendAgreed = 2,
		[ProtoEnum(Name = "MT_EnergySend", Value = 3)]
		[XmlEnum("MT_EnergySend")]
		MT_EnergySend = 3,
		[ProtoEnum(Name = "MT_CouncilPromotionNotice", Value = 4)]
		[XmlEnum("MT_CouncilPromotionNotice")]
		MT_CouncilPromotionNotice = 4,
		[ProtoEnum(Name = "MT_CouncilDemotionNotice", Value = 5)]
		[XmlEnum("MT_CouncilDemotionNotice")]
		MT_CouncilDemotionNotice = 5,
		[ProtoEnum(Name = "MT_CouncilTransferNotice", Value = 6)]
		[XmlEnum("MT_CouncilTransferNotice")]
		MT_CouncilTransferNotice = 6,
		[ProtoEnum(Name = "MT_CouncilOutNotice", Value = 7)]
		[XmlEnum("MT_CouncilOutNotice")]
		MT_CouncilOutNotice = 7,
		[ProtoEnum(Name = "MT_CouncilInNotice", Value = 8)]
		[XmlEnum("MT_CouncilInNotice")]
		MT_CouncilInNotice = 8,
		[ProtoEnum(Name = "MT_System", Value = 9)]
		[XmlEnum("MT_System")]
		MT_System = 9,
		[ProtoEnum(Name = "MT_RankSurpassed", Value = 10)]
		[XmlEnum("MT_RankSurpassed")]
		MT_RankSurpassed = 10,
	}
	/// <summary>
	/// The real layers take 0 through 6 in declaration order, four tile layers followed by one
	/// building and two decorate layers. These numbers are what protobuf writes, so existing layer
	/// data depends on them staying fixed.
	/// </summary>
	[ProtoContract(Name="EMapGridLayer")]
	[XmlType(TypeName = "EMapGridLayer")] 
	public enum EMapGridLayer
	{
		[ProtoEnum(Name = "ML_FirstTile", Value = 0)]
		[XmlEnum("ML_FirstTile")]
		ML_FirstTile = 0,
		[ProtoEnum(Name = "ML_SecondTile", Value = 1)]
		[XmlEnum("ML_SecondTile")]
		ML_SecondTile = 1,
		[ProtoEnum(Name = "ML_ThirdTile", Value = 2)]
		[XmlEnum("ML_ThirdTile")]
		ML_ThirdTile = 2,
		[ProtoEnum(Name = "ML_FourthTile", Value = 3)]
		[XmlEnum("ML_FourthTile")]
		ML_FourthTile = 3,
		[ProtoEnum(Name = "ML_Building", Value = 4)]
		[XmlEnum("ML_Building")]
		ML_Building = 4,
		[ProtoEnum(Name = "ML_FirstDecorate", Value = 5)]
		[XmlEnum("ML_FirstDecorate")]
		ML_FirstDecorate = 5,
		[ProtoEnum(Name = "ML_SecondDecorate", Value = 6)]
		[XmlEnum("ML_SecondDecorate")]
		ML_SecondDecorate = 6,
		/// <summary>
		/// ML_Count is 7, which equals the number of members declared before it (0 to 6). A layer
		/// added later would need its own number, and ML_Count would no longer equal the member
		/// count unless it were renumbered. Renumbering it also changes what stored value 7 means.
		/// </summary>
		[ProtoEnum(Name = "ML_Count", Value = 7)]
		[XmlEnum("ML_Count")]
		ML_Count = 7,
	}
	/// <summary>
	/// Numbers 0 to 7 are contiguous, and MBT_Normal is the default held by an unset field. The XML
	/// text of each member is exactly its C# spelling.
	/// </summary>
	[ProtoContract(Name="EMapGridLayerBindType")]
	[XmlType(TypeName = "EMapGridLayerBindType")] 
	public enum EMapGridLayerBindType
	{
		[ProtoEnum(Name = "MBT_Normal", Value = 0)]
		[XmlEnum("MBT_Normal")]
		MBT_Normal = 0,
		[ProtoEnum(Name = "MBT_Navgation", Value = 1)]
		[XmlEnum("MBT_Navgation")]
		MBT_Navgation = 1,
		[ProtoEnum(Name = "MBT_Weed", Value = 2)]
		[XmlEnum("MBT_Weed")]
		MBT_Weed = 2,
		[ProtoEnum(Name = "MBT_PublicTrigger", Value = 3)]
		[XmlEnum("MBT_PublicTrigger")]
		MBT_PublicTrigger = 3,
		[ProtoEnum(Name = "MBT_BluePrint", Value = 4)]
		[XmlEnum("MBT_BluePrint")]
		MBT_BluePrint = 4,
		[ProtoEnum(Name = "MBT_RoadTrigger", Value = 5)]
		[XmlEnum("MBT_RoadTrigger")]
		MBT_RoadTrigger = 5,
		[ProtoEnum(Name = "MBT_TownHall", Value = 6)]
		[XmlEnum("MBT_TownHall")]
		MBT_TownHall = 6,
		[ProtoEnum(Name = "MBT_Gate", Value = 7)]
		[XmlEnum("MBT_Gate")]
		MBT_Gate = 7,
	}
	/// <summary>
	/// MR_Swap is 0, so a record whose type field is never set reads as a swap rather than as a
	/// missing type. Clear and Replace take 1 and 2.
	/// </summary>
	[ProtoContract(Name="EMatch3RecordType")]
	[XmlType(TypeName = "EMatch3RecordType")] 
	public enum EMatch3RecordType
	{
		[ProtoEnum(Name = "MR_Swap", Value = 0)]
		[XmlEnum("MR_Swap")]
		MR_Swap = 0,
		[ProtoEnum(Name = "MR_Clear", Value = 1)]
		[XmlEnum("MR_Clear")]
		MR_Clear = 1,
		[ProtoEnum(Name = "MR_Replace", Value = 2)]
		[XmlEnum("MR_Replace")]
		MR_Replace = 2,
	}
}
