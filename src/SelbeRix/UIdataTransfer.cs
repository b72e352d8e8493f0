/*
 * Shows a data transfer result panel with the app version, closed by either of its two buttons.
 * OnShow always writes the version label, then uses a boolean first parameter to pick which of two
 * child panels is visible.
 */
using LuaFramework;
using SelbeRix.Common;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix
{
    public class UIDataTransfer : UIBase
    {
        private Button _closeBtn;
        private Button _okBtn;
        private Button _confirmBtn;
        private Button _confirmDisableBtn;
        private InputField _transferCodeInput;
        /// <summary>
        /// Only one of the two panels is active at a time; OnShow picks between them.
        /// </summary>
        private GameObject _panel1;
        private GameObject _panel2;
        
        public UnityEngine.UI.Text m_VersionNo;
        
        public override void OnInit()
        {
            _closeBtn = transform.Find("bg/close_btn").GetComponent<Button>();
            _closeBtn.onClick.AddListener(OnClickCloseBtn);
            _okBtn = transform.Find("bg/ok_btn").GetComponent<Button>();
            _okBtn.onClick.AddListener(OnClickCloseBtn);
            _panel1 = transform.Find("bg/panel1").gameObject;
            _panel2 = transform.Find("bg/panel2").gameObject;
        }

        public override void OnShow(params object[] param)
        {
            // Set before the parameter check, so the version shows even when no parameter is
            // passed.
            m_VersionNo.text = string.Format("v {0}", LogicSingleton<AppManifest>.GetInstance().GetFormatedVersion());
            
            if (param.Length < 1)
            {
                return;
            }
            
            // param[0] must be a boxed bool; true shows the second panel, false the first.
            bool done = (bool) param[0];
            if (done)
            {
                _panel1.SetActive(false);
                _panel2.SetActive(true);
            }
            else
            {
                _panel1.SetActive(true);
                _panel2.SetActive(false);
            }
        }

        public override void OnShowAnimFinished()
        {
        }

        public override void OnClose()
        {
        }

        void OnClickCloseBtn()
        {
            // Both the close and OK buttons share this handler, so each plays the click sound and
            // closes the panel the same way.
            Util.PlayEffSound("button_click");
            MonoBehaviourSingleton<UIManager>.instance.CloseUI("DataTransfer");
        }

        void OnClickConfirmBtn()
        {
            
            
        }

        private void OnTransferCodeInputChanged(string val)
        {
            UpdateBtnState();
        }
        
        private void UpdateBtnState()
        {
            bool empty = string.IsNullOrEmpty(_transferCodeInput.text);
            _confirmDisableBtn.gameObject.SetActive(!empty);
            _confirmBtn.gameObject.SetActive(empty);
        }


    }
}
