/*
 * Drives the Match3 level-completed panel: it plays the open and close clips on the cached
 * Animation and lets the player skip the ending. OnShow resets the skip flag and hides the skip
 * button. The button only appears once HideMain plays the main-part close clip, so HideMain must
 * run before a skip is possible. A valid skip closes the panel through UIManager, and the close
 * callback then sets LevelController.Inst.IsSkipEnding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LuaFramework;
using SelbeRix.Config;
using SelbeRix.Match3;
using SelbeRix.Common;

namespace SelbeRix
{
    // Match3 的关卡目标完成的UI
    public class UILevelCompleted : UIBase
    {
        // 动画组件
        private Animation _animation;
        // 是否跳过结束演出
        private bool _skipEnding;
        // 跳过按键
        private Transform _btnSkip;

        public override void OnInit()
        {
            _animation = transform.GetComponent<Animation>();

            _btnSkip = transform.Find("btn_skip");
            if (_btnSkip != null)
            {
                Button btn = _btnSkip.GetComponent<Button>();
                btn.onClick.AddListener(OnClickSkipEnding);
            }
        }
        public override IEnumerator PlayOpenAnim()
        {
            LuaFramework.Util.PlayEffSound("level_complete");
            yield return YieldPlayAnimation(_animation, "LevelCompleted_open");
        }
        public override IEnumerator PlayCloseAnim()
        {
            yield return YieldPlayAnimation(_animation, "LevelCompleted_close");
        }
        public override void OnShow(params object[] param)
        {
            _skipEnding = false;
            _btnSkip.gameObject.SetActive(false);
        }
        public override void OnShowAnimFinished()
        { }
        public override void OnClose()
        { }
        // 隐藏动画
        public void HideMain()
        {
            _animation.Play("LevelCompleted_close_Main");

            _btnSkip.gameObject.SetActive(true);
        }

        // 点击跳过演出
        private void OnClickSkipEnding()
        {
            // A CanvasGroup alpha under 0.5 means the button is still faded out, for example while
            // it animates in, so the click is ignored without even playing the click sound.
            if (_btnSkip.GetComponent<CanvasGroup>().alpha < 0.5f)
                return;

            LuaFramework.Util.PlayEffSound("button_click");

            // Blocks repeat clicks until the close callback below clears the flag.
            if (_skipEnding)
                return;

            // Clicks during the open or close animation are ignored.
            if (State != eUIState.Opened)
                return;

            _skipEnding = true;

            // 关闭自身的时候进入游戏结束状态
            UIManager.GetInstance().CloseUI("LevelCompleted", () => {
                // The level controller only learns of the skip after the panel has finished
                // closing.
                LevelController.Inst.IsSkipEnding = true;
                _skipEnding = false;
            });
        }
    }
}
