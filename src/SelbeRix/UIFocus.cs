/*
 * Shows a panel whose join button opens an external web page in the system browser and then closes
 * the panel; the close button just closes it.
 */
using SelbeRix.Common;
using SelbeRix.Config;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix
{
    public class UIFocus : UIBase
    {

        public Button Join;
        public Button close;
        string fbUrl= "https://www.facebook.com/groups/example-community/";
        public override void OnClose()
        {
        }

        public override void OnInit()
        {

            Join.onClick.AddListener(JoinFB);
            close.onClick.AddListener(ClosePanel);

        }

        public override void OnShow(params object[] param)
        {
           
        }

        public override void OnShowAnimFinished()
        {
        }



        public void JoinFB()
        {
            Application.OpenURL(fbUrl);
            // The panel closes right after the link is opened, whether or not the browser came up.
            ClosePanel();
        }

        public void ClosePanel()
        {

            MonoBehaviourSingleton<UIManager>.GetInstance().CloseUI("p_focusPanel");
        }
 
    }
}
