/*
 * A popup with a go button and a close button. OnInit wires both buttons once. OnShow stores an
 * optional callback from its first parameter. The open and close coroutines each play a sound and
 * then the panel animation. Go closes the popup, pushes a task-start event and opens the loading
 * and preview UIs, while close closes the popup, asks the game view to play its close animations
 * and then runs the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using LuaFramework;
using SelbeRix.Common.ClientEvents;
using SelbeRix;


namespace SelbeRix.UI
{
    public class UINotEnough : UIBase
    {
        private Animation _animation;
        private Button _goButton;
        private Action _action;

        public override void OnInit()
        {
            _animation = GetComponent<Animation>();
            // The null check covers a Go_Button object that has no Button component.
            _goButton = transform.Find("Panel/Bg_RawImage/Go_Button").GetComponent<Button>();
            if (_goButton != null)
            {
                _goButton.onClick.AddListener(OnClickGoBtn);
            }

            Button closeBtn = transform.Find("Panel/Close_Button").GetComponent<Button>();
            if (closeBtn != null)
            {
                closeBtn.onClick.AddListener(OnClickCloseBtn);
            }
        }

        public override void OnShow(params object[] param)
        {
            // The callback is kept only when one is passed. Otherwise no callback runs on close.
            _action = null;
            if (param != null && param.Length > 0)
            {
                // A null first element casts cleanly and leaves no callback, but a value of any
                // other type throws InvalidCastException.
                _action = (Action)param[0];
            }
        }

        public override System.Collections.IEnumerator PlayOpenAnim()
        {
            Util.PlayEffSound("panel_open");
            yield return YieldPlayAnimation(_animation, "NotEnoughUI_Open");
        }

        public override System.Collections.IEnumerator PlayCloseAnim()
        {
            Util.PlayEffSound("panel_close");
            yield return YieldPlayAnimation(_animation, "NotEnoughUI_Close");
        }

        public override void OnShowAnimFinished()
        {

        }

        public void OnClickGoBtn()
        {
            // The popup is closed before the event is pushed and the two screens open, and
            // LevelLoading receives "LevelLoading_prepare" as its show parameter.
            UIManager.instance.CloseUI("UINotEnough");
            ClientEventManager.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Task_StartAction);
            UIManager.instance.OpenUI("LevelLoading", "LevelLoading_prepare");
            UIManager.GetInstance().OpenUI("LevelPreview");
        }

        public void OnClickCloseBtn()
        {
            UIManager.instance.CloseUI("UINotEnough");
            // The game view is fetched by the name "GameView" and told to play all its close
            // animations with false before the caller's callback runs.
            UIManager.GetInstance().GetUI<UIGameView>("GameView").PlayAllCloseAnim(false);
            if (null != _action)
            {
                _action();
            }
        }

        public override void OnClose()
        {

        }
    }
}
