/*
 * String constants naming UI panels, so callers share one spelling; they are compile-time consts,
 * so changing a value requires rebuilding every assembly that references it.
 */
namespace SelbeRix
{
    public static class UIDefines
    {
        public const string PANEL_NAME = "p_namePanel";
        public const string PANEL_BLUEPRINT = "p_bluePrintPanel";
        public const string PANEL_PUBLICEDIT = "p_publicEditPanel";
        public const string PANEL_POPUP = "p_popupPanel";
        public const string PANEL_FOCUS = "p_focusPanel";
        public const string PANEL_POPUPTIPS = "p_popupTipsPanel";
        public const string PANEL_BUBBLE = "p_bubblePanel";
        public const string PANEL_TRANSITION = "p_transitionPanel";
        public const string PANEL_OFFER = "p_offerPanel";
        /// <summary>
        /// PANEL_SELECTAPPEAR maps to the edit-mode panel name, not to a select-appear one.
        /// </summary>
        public const string PANEL_SELECTAPPEAR = "p_editModePanel";
        /// <summary>
        /// PANEL_BUILDINGTIMER uses the shorter name p_timerPanel.
        /// </summary>
        public const string PANEL_BUILDINGTIMER = "p_timerPanel";
        public const string PANEL_PREVIEW = "p_previewTipsPanel";
        public const string PANEL_RINGING = "p_ringingPanel";
        public const string PANEL_PERMIT = "p_permitPanel";
        /// <summary>
        /// PANEL_RESIDENT points at the town hall panel name.
        /// </summary>
        public const string PANEL_RESIDENT = "p_townHallPanel";
        /// <summary>
        /// From here on, several names drop the p_ prefix and the Panel suffix, so they cannot be
        /// derived from the constant name.
        /// </summary>
        public const string PANEL_MILESTONECOMPLETE = "UIMilestoneComplete";
        public const string PANEL_RIBBONCUTTING = "p_ribbonCuttingPanel";
        public const string PANEL_CELEBRATE = "p_celebratePanel";
        public const string PANEL_PLAYERPROFILE = "UIPlayerProfilePanel";
        public const string PANEL_ADDFRIEND = "AddFriend";
        public const string PANEL_RANKCHANGEPANEL = "UIRankChangePanel";
        public const string PANEL_CLOUD = "LoadingCloud";
        public const string PANEL_MAIL = "UIMail";
        public const string PANEL_NOTENOUGH = "UINotEnough";
        public const string PANEL_INTRO = "UILoadingIntro";
    }
}
