/*
 * Keeps EditorLevelDataMgr's m_havedoor in step with two toggles, one for a door and one for none.
 * Awake wires both toggles to one handler; Start sets the toggles from the stored value and writes
 * it back. After that, whenever either toggle switches on, the handler stores whether the door
 * toggle is on.
 */
using UnityEngine;
using SelbeRix.Common;
using Assets.Scripts.SelbeRix.Config;
using SelbeRix.Gameplay;
using SelbeRix.Match3.Logic;
using XLua;
using SelbeRix.Config;
using SelbeRix.Match3;
using LuaInterface;
using Spine.Unity;
using UnityEngine.UI;
using UnityEngine.Networking;
namespace SelbeRix.Match3.Editor
{
    public class EditorMailBoxPanel : UIBase
    {
        //门
        private Toggle have_toggle;
        //无
        private Toggle no_toggle;
        private void Awake()
        {
            have_toggle = transform.Find("bg/door").GetComponent<Toggle>();
            no_toggle = transform.Find("bg/no").GetComponent<Toggle>();

            have_toggle.onValueChanged.AddListener(OnToggleValueChange);
            no_toggle.onValueChanged.AddListener(OnToggleValueChange);

        }
        private void Start()
        {
            // The door toggle is turned off first and the stored choice's toggle on last, so
            // onValueChanged fires even when the value is unchanged.
            if (SingletonBase<EditorLevelDataMgr>.GetInstance().m_havedoor)
            {
                have_toggle.isOn = false;
                have_toggle.isOn = true;
            }
            else
            {
                have_toggle.isOn = false;
                no_toggle.isOn = true;
            }
            OnToggleValueChange(true);
        }

        /// <summary>
        /// Events carrying false, from a toggle switching off, are ignored. The stored value comes
        /// from have_toggle.isOn, so switching on the none toggle stores false only if the door
        /// toggle is already off.
        /// </summary>
        private void OnToggleValueChange(bool have)
        {
            if (have)
            {
                //开
                if (have_toggle.isOn)
                {
                    SingletonBase<EditorLevelDataMgr>.GetInstance().m_havedoor = true;
                }
                else//关
                {
                    SingletonBase<EditorLevelDataMgr>.GetInstance().m_havedoor = false;
                }
            }
        }
    }
}
