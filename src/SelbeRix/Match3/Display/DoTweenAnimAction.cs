/*
 * Runs one DOTween move of its Owner toward _destPos over _dueFrame frames through the owner's
 * DoTweenAnimController, and ends when that controller reports completion.
 */
using DG.Tweening;
using UnityEngine;
namespace SelbeRix.Match3.Display
{
    public class DoTweenAnimAction : FrameDueAction
    {
        public DisplayObject Owner;
        Vector3 _destPos;
        Ease _ease;
        AnimationCurve _animationCurve;
        bool _nothingPlayed;

        public DoTweenAnimAction(Vector3 destPos, int dueFrame, Ease ease)
        {
            _dueFrame = dueFrame;
            _destPos = destPos;
            _ease     = ease;
            _animationCurve = null;
        }

        public DoTweenAnimAction(Vector3 destPos, int dueFrame, AnimationCurve animationCurve)
        {
            _dueFrame = dueFrame;
            _destPos = destPos;
            _ease = Ease.Unset;
            _animationCurve = animationCurve;
        }

        public override void Start()
        {
            // The previous tween is killed without being completed, so its OnComplete cannot set
            // the shared completion flag while this tween runs.
            Owner.DoTweenAnimController.DoKillTweenAnim();
            // When the ease is Unset and the curve is null, nothing plays; the action then ends
            // at once.
            _nothingPlayed = _ease == Ease.Unset && _animationCurve == null;
            // An ease other than Unset wins over a curve; only the curve constructor leaves the
            // ease Unset.
            if (_ease != Ease.Unset)
            {
                Owner.DoTweenAnimController.PlayDoTweenAnim(_destPos, _dueFrame, _ease);
            }
            else if (_animationCurve != null)
            {
                Owner.DoTweenAnimController.PlayDoTweenAnim(_destPos, _dueFrame, _animationCurve);
            }
            
        }

        public override bool CheckEndEveryFrame()
        {
            return _nothingPlayed || Owner.DoTweenAnimController.IsComplete;
        }

        /// <summary>
        /// This does nothing, so the tween keeps running until it finishes or a later
        /// DoKillTweenAnim call, as in Start, stops it.
        /// </summary>
        public override void Terminate()
        {
            
        }
    }
}
