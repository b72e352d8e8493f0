/*
 * Drives a Unity editor toolbar that mirrors the current brush's icon, shows a count text
 * refreshed each frame, and opens other editor panels by name through EditorUIMgr. Start
 * subscribes to the static EditorBrush.OnBrushChange event and OnDestroy removes that handler.
 */
using System;
using NetManagertoLua;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix.Match3.Editor
{
	public class EditorOperationPanel : UIBase
	{
        /// <summary>
        /// Displays the active brush icon and is hidden whenever no brush is current.
        /// </summary>
        public Image BrushImage;
        private Text m_countinfor;

        private void Start()
        {
            try
            {
                // A lookup failure is logged instead of thrown, so the brush subscription below
                // still runs.
                m_countinfor = transform.Find("ShowCountInfor").GetComponent<Text>();
            }
            catch (Exception e)
            {
                DebugWrapper.GetInstance().Log(e);
            }
            // The event is static, so the handler must be detached in OnDestroy or the event keeps
            // calling a destroyed panel.
            EditorBrush.OnBrushChange += OnBrushChange;
        }

        private void Update()
        {
            // Polling every frame keeps the text in step with EventCount without needing a change
            // event.
            m_countinfor.text = SingletonBase<EventCount>.GetInstance().CountInfor;
        }

        private void OnDestroy()
        {
            EditorBrush.OnBrushChange -= OnBrushChange;
        }

        private void OnBrushChange(EditorBrush oldBrush, EditorBrush newBrush)
        {
            // Reads EditorBrush.Current rather than the newBrush argument; null clears the sprite
            // and hides the image.
            if (EditorBrush.Current == null)
            {
                BrushImage.sprite = null;
                BrushImage.gameObject.SetActive(false);
                return;
            }
            else
            {
                BrushImage.sprite = EditorBrush.Current.brush_icon.sprite;
                BrushImage.gameObject.SetActive(true);
            }
        }

        public void OnClickChanceSetting()
        {
            // This is the only button that pushes the clear-brush event before opening its panel.
            MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(GameEventID.E_Editor_ClearBrush, true, 0f, new object[0]);
            MonoBehaviourSingleton<EditorUIMgr>.GetInstance().ShowUI("UIChanceSetting");
        }

        public void OnClickStarScoreSetting()
        {
            MonoBehaviourSingleton<EditorUIMgr>.GetInstance().ShowUI("UIScorePanel");
        }

        public void OnClickSetting()
        {
            MonoBehaviourSingleton<EditorUIMgr>.GetInstance().ShowUI("UISettingPanel");
        }

        public void OnClickAutoGenerateBirthPoints()
        {

        }

        public void OnHeroSetPanelOpen()
        {
            MonoBehaviourSingleton<EditorUIMgr>.GetInstance().ShowUI("UIHeroSettingPanel");
        }

        public void OnClickReplay()
        {
            MonoBehaviourSingleton<EditorUIMgr>.GetInstance().ShowUI("UIReplayPanel");
        }

        public void OnBoosters()
        {
            DebugWrapper.GetInstance().Log("Click the boosters button!");
            // Despite the method name, the panel opened is "LevelPreviewPanel".
            MonoBehaviourSingleton<EditorUIMgr>.GetInstance().ShowUI("LevelPreviewPanel");
        }

        public void OnBackgrounds()
        {
            DebugWrapper.GetInstance().Log("Click the backgrounds button!");
            MonoBehaviourSingleton<EditorUIMgr>.GetInstance().ShowUI("UIBackgroundPanel");
        }
    }
}
