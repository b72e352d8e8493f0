/*
 * A message box that shows one localized line of text and closes itself from its button. OnShow
 * treats the first parameter as a string id, resolves it through LocalizationAssistant and turns
 * escaped newlines into real ones. Open and close play a sound and then the matching MessageBox
 * animation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LuaFramework;
using SelbeRix.Common.ClientEvents;

namespace SelbeRix
{
    public class UIMessageBox : UIBase
    {
        private Text _text;
        private Button _closeBtn;

        public override void OnInit()
        {
            _text = transform.Find("bg/text").GetComponent<Text>();
            _closeBtn = transform.Find("bg/btn").GetComponent<Button>();
            _closeBtn.onClick.AddListener(OnClickCloseBtn);
        }

        public override void OnShow(params object[] param)
        {
            // With no parameters the text from the previous show stays on screen.
            if (param.Length > 0)
            {
                // A non-string first parameter becomes null through as before the lookup.
                string text = param[0] as string;
                string strText = LocalizationAssistant.instance.GetStrById(text);
                // "\\n" is the two characters backslash and n, so a stored "a\nb" written
                // literally renders as "a" and "b" on two lines.
                _text.text = strText.Replace("\\n", "\n");
            }
        }

        public override System.Collections.IEnumerator PlayOpenAnim()
        {
            Util.PlayEffSound("panel_open");
            yield return YieldPlayAnimation(GetComponent<Animation>(), "MessageBox_open");
        }

        public override System.Collections.IEnumerator PlayCloseAnim()
        {
            Util.PlayEffSound("panel_close");
            yield return YieldPlayAnimation(GetComponent<Animation>(), "MessageBox_close");
        }

        public override void OnClose()
        {

        }

        public override void OnShowAnimFinished()
        {

        }

        private void OnClickCloseBtn()
        {
            UIManager.instance.CloseUI("MessageBox");
        }
    }
}
