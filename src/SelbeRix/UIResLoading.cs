/*
 * Drives a loading screen made of a status line, a progress bar with a caption, and a modal
 * message box. The box is shown either with a single button or with an OK and Cancel pair. The UI
 * references are public but hidden in the Inspector, so they must be assigned by some other means
 * before any method runs, or these calls will throw.
 */
using UnityEngine;
using UnityEngine.UI;
using Google.Protobuf;
using GameClient;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI.Extensions;
using Object = UnityEngine.Object;

namespace SelbeRix
{
    public class UIResLoading : MonoBehaviour
    {
        [HideInInspector]
        public Text IndicateText;
        [HideInInspector]
        public Text ProgressText;
        [HideInInspector]
        public Slider ProgressSlider;

        [HideInInspector]
        public Text MessageText;
        [HideInInspector]
        public Button MessageBtn;
        [HideInInspector]
        public Text SingleOkText;
        [HideInInspector]
        public Button MessageOkBtn;
        [HideInInspector]
        public Text OkText;
        [HideInInspector]
        public Button MessageCancelBtn;
        [HideInInspector]
        public Text CancelText;

        [HideInInspector]
        public GameObject MessageBox;

        public void SetIndicateText(string text)
        {
            IndicateText.text = text;
        }

        /// <summary>
        /// The value goes straight into the slider, so progress has to fit within the slider's
        /// configured minimum and maximum.
        /// </summary>
        public void SetProgressText(float progress, string text)
        {
            ProgressText.text = text;
            ProgressSlider.value = progress;
        }

        /// <summary>
        /// Single-button mode hides the OK/Cancel pair, so the two modes are never visible
        /// together.
        /// </summary>
        public void ShowMessageBox(string text, System.Action handle)
        {
            MessageBox.SetActive(true);
            MessageText.text = text;
            MessageBtn.gameObject.SetActive(true);
            MessageOkBtn.gameObject.SetActive(false);
            MessageCancelBtn.gameObject.SetActive(false);
            // Removing earlier runtime listeners means a click runs only the handler from the
            // latest call. Listeners set up persistently on the button are not affected.
            MessageBtn.onClick.RemoveAllListeners();
            // The handler runs before the box hides, and a null handler just closes the box.
            MessageBtn.onClick.AddListener(delegate ()
            {
                if (handle != null)
                    handle();
                MessageBox.SetActive(false);
            });
        }

        /// <summary>
        /// Two-button mode hides the single button and takes the button captions from the caller.
        /// </summary>
        public void ShowMessageBox(string text, string okText, string cancelText, System.Action handleOk, System.Action handleCancel)
        {
            MessageBox.SetActive(true);
            MessageText.text = text;
            MessageBtn.gameObject.SetActive(false);
            MessageOkBtn.gameObject.SetActive(true);
            MessageCancelBtn.gameObject.SetActive(true);

            OkText.text = okText;
            CancelText.text = cancelText;

            MessageOkBtn.onClick.RemoveAllListeners();
            MessageOkBtn.onClick.AddListener(delegate ()
            {
                if (handleOk != null)
                    handleOk();
                MessageBox.SetActive(false);
            });
            // Each button is cleared and rewired separately, so either click runs only its own
            // handler and then closes the box.
            MessageCancelBtn.onClick.RemoveAllListeners();
            MessageCancelBtn.onClick.AddListener(delegate ()
            {
                if (handleCancel != null)
                    handleCancel();
                MessageBox.SetActive(false);
            });
        }
    }
}
