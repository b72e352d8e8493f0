/*
 * Builds each listener enum member by casting a GameEventID member to int or ushort.
 * ClientEventManager turns any enum id into its integer, so a handler registered under one of
 * these names lands on the same key as a push under the GameEventID name. Some values are shared
 * by members of different enums.
 */
using NetManagertoLua;

namespace SelbeRix.Common.ClientEvents
{
    // Listener-side names of the ids in GameEventID; equal values reach each other.
    public enum eClientEventType
    {
        /// <summary>
        /// Same 4102 as METALOADING_MAP_LOAD_FINISH, so both listen for E_Map_LoadFinished.
        /// </summary>
        E_SenceLoaded = (int)GameEventID.E_Map_LoadFinished,
    }

    public enum EUIEvent
    {
        METALOADING_LOADING_PROGRESS_UPDATE = (int)GameEventID.E_Map_LoadProgress,
        METALOADING_MAP_LOAD_FINISH = (int)GameEventID.E_Map_LoadFinished,
        /// <summary>
        /// Takes 1114, the value of E_Offer_SetTexture, so that push reaches listeners registered
        /// under this name.
        /// </summary>
        SHOW_WAITTING_WIDGET = (int)GameEventID.E_Offer_SetTexture,
        /// <summary>
        /// A plain literal that no GameEventID member has, so only a push of 5001 itself or of this
        /// member reaches it.
        /// </summary>
        OFFERPANEL_FINISH = 5001,
    }

    public enum EClientEvent
    {
        StartConversation = (int)GameEventID.E_Task_StartConversation,
    }

    public enum ClientEventType
    {
        ShowImageBubble = (int)GameEventID.E_Task_SetConversionBubble,
        CloseImageBubble = (int)GameEventID.E_Task_FinishConversation,
        CharacterConversationAnim = (int)GameEventID.E_Task_DialogAnim,
        /// <summary>
        /// Listens under 4012, E_Task_Interrupt, not under E_Task_Finish.
        /// </summary>
        COMPLETE_TASK = (int)GameEventID.E_Task_Interrupt,
        FORCE_NODE_END = (int)GameEventID.E_Task_ConfirmPopup,
        TUTORIAL_INPUT_HANDLE_EVENT = (int)GameEventID.E_Tutorial_SelectOption,
        TUTORIAL_PLAY_START_DIALOG = (int)GameEventID.E_Tutorial_ActiveChild,
        NOTIFY_TUTORIAL_END = (int)GameEventID.E_Tutorial_Finish,
    }

    public enum ClientEventEnum
    {
        LogicLvChanged = (int)GameEventID.E_Match3_LevelStart,
    }

    public static class ClientEventEnums
    {
        public enum Client_Event
        {
            /// <summary>
            /// Nested in a static class, so callers write ClientEventEnums.Client_Event.LOADED; its
            /// value is 1000.
            /// </summary>
            LOADED = (int)GameEventID.E_Editor_LoadEnd,
        }
    }

    public enum LitchiEventIdClient
    {
        Gravity_Set = (int)GameEventID.E_Editor_SetGravitySide,
    }
}

namespace SelbeRix
{
    /// <summary>
    /// ushort underlying type: each cast narrows a GameEventID value, all of which fit below 65536,
    /// and Convert.ToInt32 in the generic register and push methods widens them back unchanged.
    /// </summary>
    public enum EClientEventID : ushort
    {
        FinishConversation = (ushort)GameEventID.E_Task_FinishConversation,
        FinishPermit = (ushort)GameEventID.E_Permit_Finish,
        OnClosedCelebrate = (ushort)GameEventID.E_Celebrate_Continue,
        gameviewnextbubble = (ushort)GameEventID.E_Task_NextBubble,
        showbubble = (ushort)GameEventID.E_Task_SetConversionBubble,
    }
}
