/*
 * Plays the loading cloud overlay: opening runs the shrink animation and closing the expand
 * animation. OnInit caches the Animation component, which both animation coroutines use.
 */
using System.Collections;
using SelbeRix.Common;
using UnityEngine;

namespace SelbeRix
{
    public class UICloud : UIBase
    {
        private Animation _animation;

        public override void OnClose()
        {
        }

        public override void OnInit()
        {
            _animation = GetComponent<Animation>();
        }

        public override IEnumerator PlayOpenAnim()
        {
            yield return YieldPlayAnimation(_animation, "LoadingCloud_Shrink");
        }

        public override IEnumerator PlayCloseAnim()
        {
            yield return YieldPlayAnimation(_animation, "LoadingCloud_Expand");
        }

        public override void OnShow(params object[] param)
        {
        }

        public override void OnShowAnimFinished()
        {
        }
    }
}
