/*
 * A loading screen that shows progress as a 0–100 slider and a percent label. Progress arrives in
 * two ways. The METALOADING_LOADING_PROGRESS_UPDATE event sets it from its first parameter, and
 * Update polls the static loader each frame while that loader is not finished. Update redraws the
 * slider and label from the progress field every frame, whichever source set it last.
 */
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Framework.Log;
using Framework.Res;
using System.Collections.Generic;

namespace SelbeRix
{
    public class UIMetaGameLoading : UIBase
    {
        /// <summary>
        /// Static, so every instance reads the same loader, and Update reads it only while it is
        /// non-null and unfinished.
        /// </summary>
        public static ILoadingProgress loader;

        public Slider slider_progress;

        public Text text_progress;

        private int progress;

        public int Progress
        {
            set { progress = value; }
            get { return progress; }
        }

        public override void OnClose()
        {

        }

        public string GetPrecent(int value)
        {
            // For example, 45 becomes "45%".
            string percent = string.Format("{0}%", value.ToString());
            return percent;
        }

        public override void OnInit()
        {
            ClientEventManager.GetInstance().RegisterEvent(EUIEvent.METALOADING_LOADING_PROGRESS_UPDATE, HandleProgressUpdate);
            ClientEventManager.GetInstance().RegisterEvent(EUIEvent.METALOADING_MAP_LOAD_FINISH, HandleMapLoadFinish);
        }

        public void HandleProgressUpdate(ClientEvent evt)
        {
            // The first event parameter is read as an int and drawn at once, and the next Update
            // redraws it again.
            progress = evt.GetParameter<int>(0);
            UpdateSlider();
        }

        public void HandleMapLoadFinish(ClientEvent evt)
        {
         
        }

        public void Update()
        {
            if (loader != null && !loader.IsFinished())
            {
                // The loader's percent is scaled by 10 and truncated toward zero by the cast, so
                // 4.56 gives 45. Once the loader reports finished, the last value is kept.
                progress = (int)(loader.GetPercent() * 10);
            }

            UpdateSlider();
        }

        public void UpdateSlider()
        {
            // Unity clamps the slider value to its range, but the label shows the raw number.
            slider_progress.value = progress;
            text_progress.text = GetPrecent(progress);
        }

        public override void OnShow(params object[] param)
        {
            // Only the display is reset here, and the next Update redraws it from the progress
            // field.
            slider_progress.maxValue = 100;
            slider_progress.value = 0;  
            text_progress.text = GetPrecent(0);
        }

        public override void OnShowAnimFinished()
        {

        }

        public override System.Collections.IEnumerator PlayCloseAnim()
        {
            yield return null;
        }

        public override System.Collections.IEnumerator PlayOpenAnim()
        {
            yield return null;
        }
    }
}
