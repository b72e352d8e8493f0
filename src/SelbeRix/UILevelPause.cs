/*
 * Pause panel with sound and music toggles and an exit button. The close button and the panel's
 * own button both just close it. OnShow sets each toggle on when its audio is currently paused, so
 * an on toggle means muted. Exit either returns to the editor or, for a live level, routes through
 * the lose panel.
 */
using LuaFramework;
using SelbeRix.Common;
using SelbeRix.Match3;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SelbeRix
{
    public class UILevelPause : UIBase
    {
        Button _settingBtn;
        Toggle _soundBtn;
        Toggle _musicBtn;
        Button _exitBtn;

        public override void OnInit()
        {
            _settingBtn = this.transform.Find("back/close_btn").GetComponent<Button>();
            _settingBtn.onClick.AddListener(OnClickSettingBtn);
            _soundBtn = this.transform.Find("back/set_togglegroup/sound").GetComponent<Toggle>();
            _soundBtn.onValueChanged.AddListener(OnSoundToggleChange);
            _musicBtn = this.transform.Find("back/set_togglegroup/music").GetComponent<Toggle>();
            _musicBtn.onValueChanged.AddListener(OnMusicToggleChange);
            _exitBtn = this.transform.Find("back/exit_btn").GetComponent<Button>();
            _exitBtn.onClick.AddListener(OnClickExitBtn);

            // The panel root carries its own Button, so a click on the panel itself closes it as
            // the close button does.
            this.GetComponent<Button>().onClick.AddListener(OnClickSettingBtn);
        }

        public override void OnShow(params object[] param)
        {
            // Setting isOn raises onValueChanged when the value differs, which runs the toggle
            // handler below, plays the click sound and reapplies the same paused state.
            _musicBtn.isOn = LuaFramework.Util.IsBgMusicPaused();
            _soundBtn.isOn = LuaFramework.Util.IsEffAudioPaused();
        }

        public override System.Collections.IEnumerator PlayOpenAnim()
        {
            LuaFramework.Util.PlayEffSound("panel_open");
            yield return null;
        }

        public override System.Collections.IEnumerator PlayCloseAnim()
        {
            LuaFramework.Util.PlayEffSound("panel_close");
            yield return null;
        }

        public override void OnClose()
        {

        }

        public override void OnShowAnimFinished()
        {

        }

        #region 按钮事件
        private void OnClickSettingBtn()
        {
            UIManager.instance.CloseUI("LevelPause");
        }

        private void OnClickExitBtn()
        {
            if (Match3PlayData.GetInstance().GameState == Match3PlayData.PlayState.E_Editor)
            {
                UIManager.instance.CloseUI("LevelPause");
                Match3PlayData.GetInstance().ClearData();
                SceneManager.LoadScene("Landscape_Editor");
            }
            else
            {
                // While the level is still running, leaving counts as a loss, so the lose panel
                // opens and handles the actual exit. Otherwise the level is exited directly with
                // no panel name.
                if (LevelController.Inst.IsActived)
                {
                    UIManager.instance.OpenUI("LevelLose", "You will lose a life!");
                    UIManager.instance.CloseUI("LevelPause");
                }
                else
                {
                    GameManager.instance.ExitLevel(null, false);
                    UIManager.instance.CloseUI("LevelPause");
                }
            }
        }

        private void OnSoundToggleChange(bool selected)
        {
            // The click sound is played before the toggle's pause or unpause is applied.
            LuaFramework.Util.PlayEffSound("click_round_bubbly_button");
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
        #endregion
    }
}
