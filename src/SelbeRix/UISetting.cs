/*
 * Settings panel. OnInit looks up each control by a fixed path under "bg" and wires its handler.
 * OnShow fills the UID text, plays the GameView close animations and syncs both toggles with the
 * current audio pause state. In this panel a toggle that is on means that audio is paused. The
 * open and close overrides play a sound and then wait for the named clip, and the close button
 * restores GameView before closing "Setting".
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix
{
    public class UISetting : UIBase
    {
        private Button _closeBtn = null;
        private Button _supportBtn = null;
        private Button _nameBtn = null;
        private Button _datatransferBtn = null;
        private UIButtonMultisImages _loginBtn = null;
        private Toggle _soundBtn = null;
        private Toggle _musicBtn = null;
        private Text _uidText = null;
        private Animation animation;

        public override void OnInit()
        {
            animation = GetComponent<Animation>();
            // Every path is fixed. A missing child makes GetComponent fail with a null reference.
            _closeBtn = this.transform.Find("bg/close_btn").GetComponent<Button>();
            _closeBtn.onClick.AddListener(OnClickCloseBtn);

            _supportBtn = this.transform.Find("bg/support_btn").GetComponent<Button>();
            _supportBtn.onClick.AddListener(OnClickSupportBtn);

            _nameBtn = this.transform.Find("bg/name_btn").GetComponent<Button>();
            _nameBtn.onClick.AddListener(OnClickNameBtn);
            // The component is disabled, so clicks on the name button reach no handler.
            _nameBtn.enabled = false;

            _datatransferBtn = this.transform.Find("bg/datatransfer_btn").GetComponent<Button>();
            _datatransferBtn.onClick.AddListener(OnClickDataTransferBtn);

            _loginBtn = this.transform.Find("bg/login_btn").GetComponent<UIButtonMultisImages>();
            _loginBtn.onClick.AddListener(OnClickLoginBtn);
            // The login button is made both non-interactable and disabled, so its popup flow
            // cannot be triggered from this panel.
            _loginBtn.interactable = false;
            _loginBtn.enabled = false;

            _soundBtn = this.transform.Find("bg/sound_toggle").GetComponent<Toggle>();
            _soundBtn.onValueChanged.AddListener(OnSoundToggleChange);

            _musicBtn = this.transform.Find("bg/music_toggle").GetComponent<Toggle>();
            _musicBtn.onValueChanged.AddListener(OnMusicToggleChange);

            _uidText = this.transform.Find("bg/uid_bg/uid").GetComponent<Text>();
        }

        public override void OnShow(params object[] param)
        {
            Config.PBPlayerProfile playerData = LogicSingleton<PlayerLogic>.GetInstance().PlayerData;
            if (playerData != null)
            {
                // Shows the last six characters of user_id; for example, "12345678" becomes
                // "345678". An id shorter than six characters makes Substring throw.
                _uidText.text = string.Format("UID:{0}", playerData.account.user_id.Substring(playerData.account.user_id.Length - 6, 6));
            }
            SelbeRix.Common.MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIGameView>("GameView").PlayAllCloseAnim();
            // When isOn changes, onValueChanged fires. That plays the click sound and reapplies
            // the same pause state.
            _musicBtn.isOn = LuaFramework.Util.IsBgMusicPaused();
            _soundBtn.isOn = LuaFramework.Util.IsEffAudioPaused();
        }

        public override IEnumerator PlayOpenAnim()
        {
            LuaFramework.Util.PlayEffSound("panel_open");
            // Waits until the Setting_Open clip stops playing, which is when UIBase marks the open
            // as finished.
            yield return YieldPlayAnimation(animation, "Setting_Open");
        }
        public override IEnumerator PlayCloseAnim()
        {
            LuaFramework.Util.PlayEffSound("panel_close");
            yield return YieldPlayAnimation(animation, "Setting_Close");
        }

        public override void OnShowAnimFinished()
        { }

        public override void OnClose()
        {
        }

        private void OnClickCloseBtn()
        {
            // GameView's animations are restored before the panel closes, which mirrors the close
            // call in OnShow.
            SelbeRix.Common.MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIGameView>("GameView").PlayAllCloseAnim(false);
            SelbeRix.Common.MonoBehaviourSingleton<UIManager>.instance.CloseUI("Setting");
        }

        private void OnClickSupportBtn()
        {
            LuaFramework.Util.PlayEffSound("button_click");
            // Support and data transfer open the same "DataTransfer" panel, told apart only by the
            // true or false argument.
            SelbeRix.Common.MonoBehaviourSingleton<UIManager>.instance.OpenUI("DataTransfer", true);
        }

        private void OnClickNameBtn()
        {
        }

        private void OnClickDataTransferBtn()
        {
            LuaFramework.Util.PlayEffSound("button_click");
            SelbeRix.Common.MonoBehaviourSingleton<UIManager>.instance.OpenUI("DataTransfer", false);
        }

        private void OnClickLoginBtn()
        {
            // Confirming only opens a second popup. The cancel action is null.
            SelbeRix.Common.MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("p_popupTipsPanel", new UIPopupTips.UIPopupTipsData(UIPopupTips.EUIPopupTipsType.eUPTT_ConfirmCancel,
                "Do you want to login FaceBook?",
                () =>
                {
                    SelbeRix.Common.MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("p_popupTipsPanel", new UIPopupTips.UIPopupTipsData(UIPopupTips.EUIPopupTipsType.eUPTT_Confirm,
                                "FaceBook Connected"));
                },
                null));
        }

        private void OnSoundToggleChange(bool selected)
        {
            LuaFramework.Util.PlayEffSound("click_round_bubbly_button");
            // A selected toggle means paused, which matches how OnShow sets isOn.
            if (selected)
            {
                LuaFramework.Util.PauseEffSound();
            }
            else
            {
                LuaFramework.Util.UnPauseEffAudio();
            }
        }

        private void OnMusicToggleChange(bool selected)
        {
            LuaFramework.Util.PlayEffSound("click_round_bubbly_button");
            if (selected)
            {
                LuaFramework.Util.PauseBgAudio();
            }
            else
            {
                LuaFramework.Util.UnPauseBgAudio();
            }
        }

        
    }
}
