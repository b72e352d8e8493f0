/*
 * Base component for panels handled by UIPanelManager. It holds the canvas index and sibling layer
 * used to place the panel, the panels to load when this one wakes, and an optional close button.
 * Each time the panel is enabled, it invokes its show event.
 */
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix
{
    public class UIPanelBase : MonoBehaviour
    {
        public UnityEngine.UI.Button m_CloseButton;
        public int Layer;
        /// <summary>
        /// Index passed to UIManager.GetRootCanvas when the panel is first loaded; 2 selects the
        /// third canvas.
        /// </summary>
        public int Canvas = 2;

        public string[] m_PreLoadPanel;
        public UnityEngine.Events.UnityEvent m_AnimOnShow;

        protected virtual void Awake()
        {
            // Each listed panel goes through UIPanelManager's load-and-show path, so it is also
            // shown once its load finishes.
            var arr = m_PreLoadPanel;
            foreach (var item in arr)
            {
                LogicSingleton<UIPanelManager>.GetInstance().PreLoadUIPanel(item);
            }
        }

        protected virtual void Start()
        {
            if (null != m_CloseButton)
            {
                // The close handler runs first, then the close sound plays.
                m_CloseButton.onClick.AddListener(ClosePanel);
                m_CloseButton.onClick.AddListener(() => 
                { PlaySoundEffect("panel_close"); });
            }
        }
        /// <summary>
        /// Runs on every activation, including each time UIPanelManager shows a cached panel again.
        /// </summary>
        protected void OnEnable()
        {
            if (m_AnimOnShow != null)
                m_AnimOnShow.Invoke();
        }

        public virtual void ClosePanel()
        {

        }

        public void OpenPanel(string panelName)
        {
            LogicSingleton<UIPanelManager>.GetInstance().ShowUIPanel(panelName);
        }

        public void PlaySoundEffect(string audioClipName)
        {
            DebugWrapper.GetInstance().Log("Play sound >>> " + audioClipName);
            LuaFramework.Util.PlayEffSound(audioClipName);
        }
    }
}
