/*
 * Runs a ribbon-cutting panel built on a Spine skeleton. OnShow either plays the ribbon's "appear"
 * animation right away, or, when given an area id, loads that area's config, shows a transition
 * panel with a completion message, and shows the ribbon once that panel closes. When "appear"
 * completes, the indicator, tips and touch area become visible. Cutting then fades the tips out,
 * plays "cut", shows the fireworks and rescales the camera. Two seconds later it starts the
 * config's finishing conversation if a config was loaded. The FinishConversation event closes the
 * panel, and OnClose removes that handler and unlocks the camera.
 */
using System.Collections;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using LuaFramework;
using Spine;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using AnimationState = Spine.AnimationState;
using Animation = UnityEngine.Animation;

namespace SelbeRix.Match3
{
    public class UIRibbonCutting : UIBase
    {
        public SkeletonGraphic _ribbon;
        public GameObject _touchArea;
        public GameObject _indicate;
        public CanvasGroup _tips;

        /// <summary>
        /// Pointer position in screen pixels when a drag starts; OnDrag measures distance from it.
        /// </summary>
        private Vector3 _beginPos;

        private Animation _animation;

        public GameObject _firework;

        /// <summary>
        /// Set only by OnShow when an id is passed; while it is null, no finishing conversation
        /// starts after the fireworks.
        /// </summary>
        private PBPublicAreaConfig _publicAreaConfig;

        /// <summary>
        /// Set when a drag begins and cleared after the first qualifying move, so the log message
        /// fires at most once per drag.
        /// </summary>
        private bool _couldDrag;

        public UIRibbonCutting()
        {
        }

        private void OnBeginDrag(BaseEventData data)
        {
            _beginPos = Input.mousePosition;
            _couldDrag = true;
        }

        private void OnDrag(BaseEventData data)
        {
            // Input.mousePosition is in pixels, so a drag counts only after the pointer moves more
            // than 30 pixels from where it started.
            if (_couldDrag && Vector3.Distance(_beginPos, Input.mousePosition) > 30f)
            {
                LuaFramework.Util.Log("滑动彩带");
                _couldDrag = false;
            }
        }

        public void Cutting()
        {
            _indicate.SetActive(false);
            // The cut animation is queued only after the tips finish a 0.5 second fade out, and
            // the touch area is hidden in the same callback.
            _tips.DOFade(0, 0.5f).OnComplete(() =>
            {
                // Played without looping, so Complete fires once, when "cut" ends; the fireworks
                // and camera change wait for it.
                _ribbon.AnimationState.SetAnimation(0, "cut", false).Complete += (TrackEntry a) =>
                {
                    _firework.gameObject.SetActive(true);
                    CameraController.GetInstance().AutoScale(5, 1);

                    WaitFirework();
                };
                _touchArea.SetActive(false);
            });
        }

        private void WaitFirework()
        {
            StartCoroutine(WaitFireWorkCoroutine());
        }

        private IEnumerator WaitFireWorkCoroutine()
        {
            // Gives the fireworks two seconds before the conversation begins.
            yield return new WaitForSeconds(2);

            if (_publicAreaConfig != null)
            {
                // Registered just before the conversation starts, so only a conversation started
                // after a cut can close this panel; OnClose unregisters it.
                ClientEventManager.GetInstance().RegisterEvent(EventType.FinishConversation, FinishConversation);
                ConversationManager.GetInstance().StartConversation(_publicAreaConfig.finishBTId);
            }
        }

        private void FinishConversation(ClientEvent evt)
        {
            UIManager.instance.CloseUI("p_ribbonCuttingPanel");
        }

        public override void OnClose()
        {
            // Removing the handler here keeps a later FinishConversation from trying to close this
            // panel again.
            ClientEventManager.GetInstance().UnRegisterEvent(EventType.FinishConversation, FinishConversation);
            CameraController.instance.LockCamera(false);
            UIManager.instance.GetUI<UIGameView>("GameView").PlayAllCloseAnim(false);
        }

        private void Start()
        {
        }

        public override void OnInit()
        {
            _animation = GetComponent<Animation>();
            // The ribbon scale is 0.5625 divided by the canvas height-to-width ratio. For example,
            // width 1920 and height 1080 give a ratio of 0.5625 and a scale of 1; height 1440
            // gives a ratio of 0.75 and a scale of 0.75.
            float scale = 0.5625f / (CanvasScale.Canvas_Height / CanvasScale.Canvas_Width);
            _ribbon.transform.localScale = Vector3.one * scale;
        }

        public override void OnShow(params object[] param)
        {
            // With no parameters the ribbon appears at once. Otherwise param[0] must be a boxed
            // int, or the cast throws.
            if (param.Length == 0)
            {
                ShowRibbon();
            }
            else
            {
                int id = (int) param[0];
                _publicAreaConfig = GameConfigManager.GetInstance().GetISheetById<PBPublicAreaConfig>(id);
                // When the config lookup returns null, neither the transition nor the ribbon is
                // shown.
                if (_publicAreaConfig != null)
                {
                    string content = string.Format("{0} is finished !", _publicAreaConfig.name);
                    StartCoroutine(WaitScreenTransition(content));
                }
            }
        }

        void ShowRibbon()
        {
            _ribbon.gameObject.SetActive(true);
            _ribbon.AnimationState.SetAnimation(0, "appear", false).Complete += (TrackEntry a) =>
            {
                _indicate.SetActive(true);
                _tips.DOFade(1, 0.5f);
                // After "appear", the ribbon holds on the non-looping "stop" animation until
                // Cutting replaces it.
                _ribbon.AnimationState.SetAnimation(0, "stop", false);
                _touchArea.SetActive(true);
            };
            // Fireworks are hidden whenever the ribbon appears, so they show only after a cut.
            _firework.gameObject.SetActive(false);
        }

        private IEnumerator WaitScreenTransition(string content)
        {
            // Waits on what OpenUI returns, then holds the transition for one more second.
            yield return UIManager.instance.OpenUI("p_transitionPanel", content, true);

            yield return new WaitForSeconds(1f);

            // The ribbon is shown only in the close callback, after the transition panel has gone.
            UIManager.instance.CloseUI("p_transitionPanel",() =>
            {
                ShowRibbon();
            });
        }

        public override void OnShowAnimFinished()
        {
        }
    }
}
