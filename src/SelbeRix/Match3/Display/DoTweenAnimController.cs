/*
 * Plays world-space DOTween moves on one Transform and keeps a completion flag that actions poll
 * each frame. Each play clears the flag, and the tween's OnComplete sets it again; with no
 * transform, the flag is set at once.
 */
using DG.Tweening;
using UnityEngine;

namespace SelbeRix.Match3.Display
{
    public class DoTweenAnimController
    {
        private Transform _transform;
        //动画播放结束标志位
        private bool _complete = true;
        public DoTweenAnimController(Transform transform )
        {
            _transform = transform;
        }

        /// <summary>
        /// 获取动画是否播放完成
        /// </summary>
        public bool IsComplete
        {
            get
            {
                return _complete;
            }
        }

        /// <summary>
        /// 关闭动画
        /// </summary>
        public void DoKillTweenAnim()
        {
            if (_transform)
            {
                // DOKill(false) stops tweens without completing them, so their OnComplete never
                // runs and the flag keeps whatever value the last play left.
                _transform.DOKill(false);
            }
        }

        /// <summary>
        /// 播放动画
        /// </summary>
        public void PlayDoTweenAnim(Vector3 destPos, int dueFrame, Ease ease)
        {
            _complete = false;
            if (_transform != null)
            {
                // The duration in seconds is dueFrame times the fixed time step: 30 frames at 0.02
                // gives 0.6 seconds.
                _transform.DOMove(destPos, dueFrame * Time.fixedDeltaTime).SetEase(ease).OnComplete(OnComplete);
            }
            else {
                OnComplete();
            }
        }

        /// <summary>
        /// 播放动画
        /// </summary>
        public void PlayDoTweenAnim(Vector3 destPos, int dueFrame, AnimationCurve animationCurve)
        {
            _complete = false;
            if (_transform != null && animationCurve != null)
            {
                _transform.DOMove(destPos, dueFrame * Time.fixedDeltaTime).SetEase(animationCurve).OnComplete(OnComplete);
            }
            else
            {
                OnComplete();
            }
        }

        private void OnComplete()
        {
            _complete = true;
        }
    }
}
