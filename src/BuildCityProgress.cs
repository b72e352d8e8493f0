/*
 * Declares building-related enums and a completion delegate with no parameters. BuildingType is a
 * bit-flag set, while the other enums each pick a single option.
 */
using System;

using UnityEngine;

using UnityEngine.UI;



using TowerLevelLogic;
/// <summary>
/// Each member is a distinct bit, so values can combine; for example, SpendTime | SelectAppearence
/// is 6. Zero has no named member.
/// </summary>
[Flags]

public enum BuildingType

{

    Default = 0b_1,

    SpendTime = 0b_10,

    SelectAppearence = 0b_100,

}

public delegate void DoneBuildingCallback();

public enum ClickBuildingType

{

    Default = 0,

    Scalable = 1,

}

public enum HoldBuildingType

{

    Default = 0,

    Editable = 1,

}

public enum DirectionType

{

    Up,

    Down,

    Left,

    Right,

}
