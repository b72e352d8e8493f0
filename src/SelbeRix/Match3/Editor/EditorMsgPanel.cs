/*
 * Shows a two-button message dialog and leaves the answer in the static LastChoiceIsOk for other
 * code to read after the panel is hidden. Start looks up the buttons and the text, so
 * SetTipContent goes through a coroutine that waits frame by frame until the text is found before
 * applying the message and the is_second flag. Either button records the choice and asks
 * EditorUIMgr to hide "UIMsgPanel", passing that flag.
 */
using System.Collections;
using System.Collections.Generic;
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
using ICSharpCode.SharpZipLib.Zip;

namespace SelbeRix.Match3.Editor
{
    public class EditorMsgPanel : UIBase
    {
        private Button ok_btn;
        private Button cancel_btn;
        private Text _content;
        private bool m_issecond = false;
        private ESaveType m_SaveType;
        /// <summary>
        /// Static, so it holds the last answer across dialog instances; it is false until OK is
        /// pressed.
        /// </summary>
        public static bool LastChoiceIsOk = false;

        void Start()
        {
            ok_btn = transform.Find("Background/ok").GetComponent<Button>();
            cancel_btn = transform.Find("Background/cancel").GetComponent<Button>();
            _content = transform.Find("Background/Text").GetComponent<Text>();

            ok_btn.onClick.AddListener(OnOkBtn);
            cancel_btn.onClick.AddListener(OnCancelBtn);
        }
        
        public void SetTipContent(string tip_content, bool is_second)
        {
            StartCoroutine(ShowTip(tip_content, is_second));
        }

        void OnOkBtn()
        {
            LastChoiceIsOk = true;
            MonoBehaviourSingleton<EditorUIMgr>.GetInstance().HideUI("UIMsgPanel", false, m_issecond);
        }
        void OnCancelBtn()
        {
            LastChoiceIsOk = false;
            MonoBehaviourSingleton<EditorUIMgr>.GetInstance().HideUI("UIMsgPanel", false, m_issecond);
        }
        
        IEnumerator ShowTip(string tip_conten, bool is_second)
        {
            while (_content == null)
            {
                yield return 0;
            }
            m_issecond = is_second;
            _content.text = tip_conten;
            yield return 0;
        }
    }
}
