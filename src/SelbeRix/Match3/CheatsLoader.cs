/*
 * Lazily creates a single loader that instantiates the cheats panel prefab from Resources, keeps
 * it across scene loads and starts it hidden. IsActive and SetActive then read and change that
 * panel's active state.
 */
using UnityEngine;

namespace SelbeRix.Match3
{
    public class CheatsLoader
    {
        GameObject _panel = null;

        private static CheatsLoader _s_inst = null;

        public static bool isInstanced 
        {
            get => _s_inst != null;
        }

        public static CheatsLoader Inst
        {
            get
            {
                if(_s_inst == null)
                {
                    _s_inst = new CheatsLoader();
                    var asset = Resources.Load<GameObject>("EditorUI/Panel/UICheatsPanel");
                    // If the prefab is missing, the loader still exists but has no panel, so
                    // IsActive reports false and SetActive does nothing.
                    if(asset != null)
                    {
                        _s_inst._panel = Object.Instantiate<GameObject>(asset);
                        Object.DontDestroyOnLoad(_s_inst._panel);
                        _s_inst._panel.SetActive(false);
                    }
                }

                return _s_inst;
            }
        }

        public bool IsActive 
        {
            get => _panel != null ? _panel.activeSelf : false;
        }

        public void SetActive(bool active)
        {
            if(_panel != null)
            {
                _panel.SetActive(active);
            }
        }
    }
}
