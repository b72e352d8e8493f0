/*
 * Full-screen or half-screen transition overlay. OnShow reads the tip text and a half flag from
 * its parameters, and the open and close overrides pick the half or full clip according to that
 * flag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix
{
    public class UITransition : UIBase
    {

        public Text tips;

        Animation anim;

        /// <summary>
        /// Set only in OnShow. If OnShow gets no parameters, the previous value is kept.
        /// </summary>
        bool half;

        string animName;
        public override void OnClose()
        {
        }

        public override void OnInit()
        {
            anim = GetComponent<Animation>();
        }

        

        public override IEnumerator PlayOpenAnim()
        {
            animName = half ? "Transition_OpenHalf" : "Transition_OpenFull";
            yield return YieldPlayAnimation(anim, animName);
        }
        public override IEnumerator PlayCloseAnim()
        {
            animName = half ? "Transition_CloseHalf" : "Transition_CloseFull";
            yield return YieldPlayAnimation(anim, animName);
        }
        public override void OnShow(params object[] param)
        {
            string content = string.Empty;
            // When parameters are given, param[1] must exist and be a bool, so passing a single
            // parameter throws. Literal "\n" sequences in the text become real line breaks.
            if(param.Length > 0)
            {
                content = param[0].ToString();
                half = (bool)param[1];
            }
            tips.text = content.Replace("\\n", "\n");
        }

        public override void OnShowAnimFinished()
        { }
     }
}
