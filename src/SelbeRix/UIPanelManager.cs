/*
 * Loads panel prefabs asynchronously, caches them by name, and shows or hides them. Preloading and
 * showing share one path. A cached panel is moved to its layer, reset to fill its parent and
 * activated. An unknown panel is loaded, parented to the UIManager canvas it selects, then shown
 * and cached. A set of names in flight stops a second load of the same panel. The class also
 * forwards task trigger events and client events to other managers.
 */
using System.Collections.Generic;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using NetManagertoLua;
using UnityEngine;
namespace SelbeRix
{
    public class UIPanelManager : LogicSingleton<UIPanelManager>
    {
        /// <summary>
        /// Only the data from the latest ShowUIPanel call is kept; each call overwrites it, even
        /// with null.
        /// </summary>
        private object m_DataParam;
        public object GetLastParam()
        {
            return m_DataParam;
        }
        Dictionary<string, UIPanelBase> _panels = new Dictionary<string, UIPanelBase>();
        HashSet<string> _loadingPanels = new HashSet<string>();
        /// <summary>
        /// Also shows the panel, since it uses the same path as ShowUIPanel, but leaves the last
        /// data untouched.
        /// </summary>
        public void PreLoadUIPanel(string panelName)
        {
           LoadAndShowPanel(panelName);
        }
        public void ShowUIPanel(string panelName, object data = null)
        {
            m_DataParam = data;
            LoadAndShowPanel(panelName);
        }
  

        private void LoadAndShowPanel(string panelName)
        {
            UIPanelBase panel;
            if (_panels.TryGetValue(panelName, out panel))
            {
                // Layer is used as the sibling index, so a panel placed at a higher index draws
                // over earlier siblings on the same canvas.
                panel.gameObject.transform.SetSiblingIndex(panel.Layer);
                OnPanelShow(panel);
                panel.gameObject.SetActive(true);
            }
            else
            {
                string path;
                // Names that already end in Panel are used as they are: "Bag" and "BagPanel" both
                // load arts/ui/panel/BagPanel.prefab.
                if (panelName.EndsWith("Panel"))
                    path = string.Format("arts/ui/panel/{0}.prefab", panelName);
                else
                    path = string.Format("arts/ui/panel/{0}Panel.prefab", panelName);
                // A second request for the same name before this load finishes is ignored;
                // the pending load shows the panel when it completes.
                if (!_loadingPanels.Add(panelName))
                    return;
                MonoBehaviourSingleton<ResourceManagerEx>.instance.LoadAsync<GameObject>(path, (prefab, code) =>
                {
                    // Cleared first so a later request can load again, whatever the load result.
                    _loadingPanels.Remove(panelName);
                    GameObject obj = Object.Instantiate<GameObject>(prefab);
                       panel = obj.GetComponent<UIPanelBase>();
                    if (panel != null)
                    {
                        // GetRootCanvas returns null for an index outside 0 to 3, which leaves the
                        // panel at the scene root.
                        Transform parent = MonoBehaviourSingleton<UIManager>.instance.GetRootCanvas(panel.Canvas);
                        obj.transform.SetParent(parent);
                        obj.transform.SetSiblingIndex(panel.Layer);
                        OnPanelShow(panel);
                        panel.gameObject.SetActive(true);
                        // The panel is cached only after it is shown, so GetUIPanel returns null
                        // while the load is pending.
                        _panels.Add(panelName, panel);
                    }
                });
            }
        }
        void OnPanelShow(UIPanelBase panel)
        {
            // Zero offsets make the rect match its anchors, so with stretch anchors it fills its
            // parent. Position, scale and rotation are then reset after reparenting.
            RectTransform rect = panel.transform as RectTransform;
            rect.offsetMax = Vector2.zero;
            rect.offsetMin = Vector2.zero;
            rect.localPosition = Vector3.zero;
            rect.localScale = Vector3.one;
            rect.localRotation = Quaternion.identity;
            rect.anchoredPosition = Vector2.zero;
            rect.anchoredPosition3D = Vector3.zero;
            
        }

        public void HideUIPanel(string panelName)
        {
            UIPanelBase panel;
            if (_panels.TryGetValue(panelName, out panel))
            {
                // Only deactivates the panel; it stays cached and the next show reuses it.
                panel.gameObject.SetActive(false);

            }
        }

        public UIPanelBase GetUIPanel(string panelName)
        {
            UIPanelBase panel;
            if(_panels.TryGetValue(panelName, out panel))
            {
                return panel;
            }
            return null;
        }

        public void PushTriggerEvent(ETriggerEvent code, int relateId = 0, int amount = 1)
        {
            PBEventTrigger trigger = new PBEventTrigger()
            {
                event_code = code,
                amount = amount,
                relate_id = relateId
            };
            // The trigger goes to the player's task logic; relateId defaults to 0 and amount to 1.
            LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.DispatchTriggerEvent(trigger);
        }

        public static void PushClientEvent(GameEventID eventId, bool directly, params object[] param)
        {
            MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(eventId, directly, 0.0f, param);
        }
    }
}
