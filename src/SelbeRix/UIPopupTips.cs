/*
 * Shows a confirm-only or confirm/cancel dialog whose text and callbacks arrive as a
 * UIPopupTipsData in OnShow. Each button first requests the panel close through UIManager and then
 * runs its optional callback. The close button only closes the panel and never runs a callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using LuaFramework;
using SelbeRix.Common;

namespace SelbeRix
{
    public class UIPopupTips : UIBase
    {
        public enum EUIPopupTipsType
        {
            eUPTT_Confirm,
            eUPTT_ConfirmCancel
        }

        /// <summary>
        /// Both callbacks are optional, and a null callback is skipped on click.
        /// </summary>
        public class UIPopupTipsData
        {
            public EUIPopupTipsType m_Type;
            public string m_Content;

            public Action m_ConfirmCallBack;
            public Action m_CancelCallBack;

            public UIPopupTipsData(EUIPopupTipsType type, string content, Action confirmCB = null, Action cancelCB = null){
                m_Type = type;
                m_Content = content;
                m_ConfirmCallBack = confirmCB;
                m_CancelCallBack = cancelCB;
            }
        }

        private Animation animation;

        public Text tips;
        public Button close;
        public Button confirm;
        public Button cancel;
        /// <summary>
        /// Set only by OnShow, so a click arriving before any show with data would dereference
        /// null.
        /// </summary>
        private UIPopupTipsData content;

        public void ClosePanel()
        {
            MonoBehaviourSingleton<UIManager>.GetInstance().CloseUI("p_popupTipsPanel");
        }

        /// <summary>
        /// The close request is issued before the callback, so the callback runs after UIManager
        /// has been asked to close "p_popupTipsPanel".
        /// </summary>
        void OnConfirmClick()
        {
            ClosePanel();
            if (content.m_ConfirmCallBack != null)
            {
                content.m_ConfirmCallBack();
            }
        }

        /// <summary>
        /// Only this button runs the cancel callback; the close button dismisses the dialog without
        /// calling it.
        /// </summary>
        void OnCancelClick()
        {
            ClosePanel();
            if (content.m_CancelCallBack != null)
            {
                content.m_CancelCallBack();
            }
        }

        public override IEnumerator PlayOpenAnim()
        {
            Util.PlayEffSound("panel_close");
            yield return YieldPlayAnimation(animation, "PopupTips_Open");
        }

        public override IEnumerator PlayCloseAnim()
        {
            Util.PlayEffSound("panel_close");
            yield return YieldPlayAnimation(animation, "PopupTips_Close");
        }

        public override void OnClose()
        {

        }

        public override void OnInit()
        {
            animation = GetComponent<Animation>();
            close.onClick.AddListener(ClosePanel);
            confirm.onClick.AddListener(OnConfirmClick);
            cancel.onClick.AddListener(OnCancelClick);
        }

        /// <summary>
        /// The first parameter is cast with `as`, so a value of another type leaves content null
        /// and the following read throws.
        /// </summary>
        public override void OnShow(params object[] param)
        {
            if (param.Length > 0)
            {
                content = param[0] as UIPopupTipsData;
                tips.text = content.m_Content ;
                // A type outside the two handled cases leaves both buttons as they were.
                if (content.m_Type == EUIPopupTipsType.eUPTT_Confirm)
                {
                    confirm.gameObject.SetActive(true);
                    cancel.gameObject.SetActive(false);
                }
                else if (content.m_Type == EUIPopupTipsType.eUPTT_ConfirmCancel)
                {
                    confirm.gameObject.SetActive(true);
                    cancel.gameObject.SetActive(true);
                }
            }
        }

        public override void OnShowAnimFinished()
        {

        }
    }
}
