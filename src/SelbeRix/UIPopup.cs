/*
 * Shows a popup with a title and an optional texture, using an open animation named by the caller
 * and the fixed "popup_close" animation. OnShow stores its parameters in fields that PlayOpenAnim
 * reads later. When the popup closes, OnClose pushes E_Task_ConfirmPopup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LuaFramework;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Common;

namespace SelbeRix
{
    public class UIPopup : UIBase
    {
        private Animation animation;
        /// <summary>
        /// If this is null or empty, PlayOpenAnim plays neither sound nor animation.
        /// </summary>
        private string animName;
        private int type;
        private string texName;
        private string title;
        public Text tips;
        public Button close;
        public UITexture texture;
        public GameObject panel;

        public int currentPanel;

        public override void OnClose()
        {
            // The closing notification carries the arguments false, 0f and true.
            MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(NetManagertoLua.GameEventID.E_Task_ConfirmPopup, false, 0f, true);
        }

        public override IEnumerator PlayOpenAnim()
        {
            if (string.IsNullOrEmpty(animName))
            {
                yield break;
            }
            Util.PlayEffSound("transition_blueprint_in");
            yield return YieldPlayAnimation(animation, animName);
        }

        public override IEnumerator PlayCloseAnim()
        {
            Util.PlayEffSound("transition_blue_print_out");
            yield return YieldPlayAnimation(animation, "popup_close");
        }

        public override void OnInit()
        {
            close.onClick.AddListener(ClosePopup);
            animation = GetComponent<Animation>();
        }

        /// <summary>
        /// Waits 0.5 seconds before activating the panel, and must be run as a coroutine to have
        /// any effect.
        /// </summary>
        public IEnumerator OpenPanel()
        {
            yield return new WaitForSeconds(0.5f);
            panel.SetActive(true);
        }

        /// <summary>
        /// Parameter layout is [0] animation name, [1] int type, [2] texture name and [3] title;
        /// with no parameters, the fields keep the previous show's values.
        /// </summary>
        public override void OnShow(params object[] param)
        {
            if (param.Length > 0)
            {
                animName = param[0] as string;
                type = (int) param[1];
                texName = param[2] as string;
                title = param[3] as string;
            }
            tips.text = title;
            // An empty or null texture name leaves the texture as it was.
            if (!string.IsNullOrEmpty(texName))
            {
                texture.SetTexture(texName);
            }
        }

        /// <summary>
        /// Unlike OnShow, this sets the texture without checking for an empty name.
        /// </summary>
        public void ShowPopup(int type, string texName, string title)
        {
            tips.text = title;
            texture.SetTexture(texName);
        }

        /// <summary>
        /// Closes by the registered UI name, which triggers PlayCloseAnim and OnClose.
        /// </summary>
        public void ClosePopup()
        {
            MonoBehaviourSingleton<UIManager>.GetInstance().CloseUI("p_popupPanel");
        }

        public override void OnShowAnimFinished()
        {

        }
    }
}
