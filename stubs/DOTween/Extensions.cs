// Stands in for DOTween's TweenSettingsExtensions and TweenExtensions: chained settings and controls of a tween.
using DG.Tweening.Core.Enums;
using UnityEngine;

namespace DG.Tweening
{
    public static partial class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.easeType = ease; t.easeCurve = null; return t; }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { t.overshoot = overshoot; return t.SetEase(ease); }

        /// <summary>
        /// Period is dropped and amplitude is kept as overshoot, which the Elastic ease here does
        /// not read. DOTween uses both for its elastic eases.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween { t.overshoot = amplitude; return t.SetEase(ease); }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.easeCurve = animCurve; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T From<T>(this T t) where T : Tweener { t.ApplyFrom(); return t; }

        /// <summary>
        /// isRelative is ignored, so this acts as From(). In DOTween, a true value makes the from
        /// value relative to the current one.
        /// </summary>
        public static T SetFrom<T>(this T t, bool isRelative) where T : Tweener { t.ApplyFrom(); return t; }

        public static T NoFrom<T>(this T t) where T : Tweener { t.noFrom = true; return t; }

        public static T SetSpecialStartupMode<T>(this T t, SpecialStartupMode mode) where T : Tween { t.startupMode = mode; return t; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { t.isPlaying = true; return t; }

        public static void PlayForward(this Tween t) { t.isBackwards = false; t.isPlaying = true; }

        public static void PlayBackwards(this Tween t) { t.isBackwards = true; t.isPlaying = true; }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (!t.active) return;
            t.Rewind(includeDelay);
            t.isBackwards = false;
            t.isPlaying = true;
        }

        public static void Complete(this Tween t)
        {
            if (t.active && !t.isComplete && t.loops >= 0) t.GoTo(t.FullDuration, true);
        }

        public static bool IsPlaying(this Tween t) => t.active && t.isPlaying;

        public static float Duration(this Tween t, bool includeLoops = true) => includeLoops ? t.FullDuration : t.duration;

        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            if (t.duration <= 0) return t.isComplete ? 1 : 0;
            if (includeLoops) return t.loops < 0 ? 0 : t.elapsed / t.FullDuration;
            float local = t.elapsed % t.duration;
            return local == 0 && t.elapsed > 0 ? 1 : local / t.duration;
        }
    }
}
