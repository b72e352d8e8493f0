/*
 * Plays Spine animations on a child skeleton when client event 6000 arrives. Awake finds the
 * SkeletonAnimation and subscribes HandlePlayEvent, which reads the animation name from the
 * event's first parameter and passes it to PlayAnim. OnDestroy unsubscribes the same handler.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using SelbeRix.Common.ClientEvents;

namespace LuaFramework
{

    public class ResidentAnimToLua : MonoBehaviour
    {

        private SkeletonAnimation animation;

        public RawImage head;
        public RawImage bg;
        public Text title;
        public Text name;
        public Text intro;
        public Text skilIntro;

        void Awake()
        {
            // Searches this object and its children; if none is found, PlayAnim does nothing.
            animation = GetComponentInChildren<SkeletonAnimation>();

            ClientEventManager.instance.RegisterEvent(6000, HandlePlayEvent);
        }

        void OnDestroy()
        {
            ClientEventManager.instance.UnRegisterEvent(6000, HandlePlayEvent, true);
        }

        public void PlayAnim(string anim)
        {
            if (animation != null)
            {
                // Track 0, not looping: a new call replaces whatever is playing on that track.
                animation.state.SetAnimation(0, anim, false);
            }
        }

        public void HandlePlayEvent(ClientEvent evt)
        {
            string anim = evt.GetParameter<string>(0);
            // Null or empty names are ignored.
            if (!string.IsNullOrEmpty(anim))
            {
                this.PlayAnim(anim);
            }
        }
    }
}
