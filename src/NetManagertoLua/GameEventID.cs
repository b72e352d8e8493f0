/*
 * Numbers the events the game pushes, mostly by range: 1000s for the level editor, 1100s for
 * tutorial and popup steps, 3000s for the match-3 game, 4000s for tasks, map loading and
 * activities, plus single ids for permits and roads. Several members are aliases that reuse an
 * earlier value instead of taking a new number.
 */
namespace NetManagertoLua
{
    // Ids pushed by the game; a listener that registers a literal id or another enum gets the same
    // value, so both sides meet (see ClientEventIds.cs).
    public enum GameEventID
    {
        E_Editor_LoadEnd = 1000,
        E_Editor_RefushData = 1001,
        E_Editor_SaveEnd = 1002,
        E_Editor_ClearBrush = 1003,
        E_Editor_EndWeightSetting = 1004,
        E_EditorUpLoad = 1006,
        E_Editor_UpdateTarget = 1008,
        /// <summary>
        /// Alias of 1008, so pushing either name reaches listeners of both, and Enum.ToString on
        /// 1008 may print either name.
        /// </summary>
        E_Elimi_Changetype = E_Editor_UpdateTarget,
        E_Editor_UpdateTarget_Temp = 1009,
        /// <summary>
        /// Alias of 1009, shared with E_Editor_UpdateTarget_Temp.
        /// </summary>
        E_Transfer_end = E_Editor_UpdateTarget_Temp,
        E_Editor_SetGravitySide = 1010,
        E_Editor_DealNewCell = 1011,
        E_Editor_InitFalling = 1012,
        E_Editor_RunLevel = 1013,

        E_Tutorial_SelectOption = 1100,
        E_Tutorial_ActiveChild = 1101,
        E_Tutorial_Finish = 1102,
        E_BluePrint_Continue = 1109,
        E_Name_Complete = 1110,
        E_Name_PlayerNameComplete = 1111,
        E_Name_FacebookTextureComplete = 1112,
        E_Celebrate_Continue = 1113,
        E_Offer_SetTexture = 1114,

        E_Game_AddStep_Select = 3000,
        /// <summary>
        /// 1103 lies in the tutorial range, not the 3000s, so a new 1100s entry must not take it.
        /// </summary>
        E_Game_LevelUseStep = 1103,
        E_Game_LevelFinishCameraPreview = 3003,
        E_Match3_LevelStart = 3004,

        E_Task_Finish = 4001,
        /// <summary>
        /// Alias of 4001: a finished subtask and a finished task are one id to listeners.
        /// </summary>
        E_Task_SubTaskFinished = E_Task_Finish,
        E_Task_FinishConversation = 4002,
        E_Task_StartConversation = 4003,
        E_Task_Building = 4004,
        E_Task_Building_Cancel_Appearance = 4006,
        E_Task_Building_Finish_Appearance = 4007,
        E_Task_FinishBuilding = 4008,
        E_Task_StartAction = 4009,
        E_Task_ConfirmPopup = 4010,
        E_Task_NextBubble = 4011,
        E_Task_Interrupt = 4012,
        E_Task_SetConversionBubble = 4013,
        E_Task_DialogAnim = 4014,
        /// <summary>
        /// Alias of 4009, so listeners of E_Task_StartAction also get behavior move starts.
        /// </summary>
        E_Task_BehaviorMoveStart = E_Task_StartAction,
        E_Task_FinishOffer = 4020,
        E_Task_HideNewTaskTip = 4022,

        E_Map_LoadProgress = 4101,
        E_Map_LoadFinished = 4102,
        E_Map_EnterGame = 4103,
        E_Activity_Update = 4200,

        E_Permit_Finish = 7002,
        E_Road_Complete = 9001,
    }
}
