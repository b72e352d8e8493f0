// Stands in for DOTween (DG.Tweening.DOTween): creates tweens and plays them each frame from a hidden runner.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }
}

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        internal static T Add<T>(T t) where T : Tween
        {
            if (runner == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
            return t;
        }

        internal static void Update(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.isSequenced) continue;
                try { t.Tick(dt); }
                catch (Exception e) { Debug.LogException(e); }
            }
            tweens.RemoveAll(t => !t.active || t.isSequenced);
        }

        static IEnumerable<Tween> Find(object targetOrId)
        {
            foreach (var t in tweens.ToArray())
                if (t.active && !t.isSequenced && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId))) yield return t;
        }

        internal static TweenerCore<T, T, O> Make<T, O>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp) where O : struct
        {
            var t = new TweenerCore<T, T, O> { getter = getter, setter = setter, endValue = endValue, duration = duration };
            t.capture = v => v;
            t.eval = (tw, e) => lerp(tw.startValue, tw.endValue, e);
            return Add(t);
        }

        public static Sequence Sequence() => Add(new Sequence());

        public static TweenerCore<float, float, NoOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Make<float, NoOptions>(getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e);

        public static TweenerCore<Vector4, Vector4, VectorOptions> To(DOGetter<Vector4> getter, DOSetter<Vector4> setter, Vector4 endValue, float duration)
            => Make<Vector4, VectorOptions>(getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e);

        public static TweenerCore<Color, Color, NoOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            var t = Make<Color, NoOptions>(getter, setter, new Color(0, 0, 0, endValue), duration, null);
            t.eval = (tw, e) => { var c = tw.getter(); c.a = tw.startValue.a + (tw.endValue.a - tw.startValue.a) * e; return c; };
            return t;
        }

        // Runs through the points one after another, each in its own share of the time; with the SetPunch
        // startup mode the points are offsets from the value at start.
        public static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> ToArray(DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            Vector3[] endValues, float[] durations)
        {
            float total = 0;
            foreach (var d in durations) total += d;
            var t = new TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> { getter = getter, setter = setter, endValue = endValues, duration = total };
            t.plugOptions.durations = durations;
            t.capture = v => new[] { v };
            t.eval = (tw, e) =>
            {
                Vector3 origin = tw.startValue[0], offset = tw.startupMode == Core.Enums.SpecialStartupMode.SetPunch ? origin : Vector3.zero;
                float time = e * tw.duration;
                float[] ds = tw.plugOptions.durations;
                for (int i = 0; i < ds.Length; i++)
                {
                    Vector3 from = i == 0 ? origin : tw.endValue[i - 1] + offset;
                    if (time <= ds[i] || i == ds.Length - 1)
                        return from + (tw.endValue[i] + offset - from) * (ds[i] > 0 ? Math.Min(time / ds[i], 1f) : 1f);
                    time -= ds[i];
                }
                return origin;
            };
            return Add(t);
        }

        public static void Kill(object targetOrId, bool complete = false)
        {
            foreach (var t in Find(targetOrId)) t.Kill(complete);
        }

        public static void Play(object targetOrId)
        {
            foreach (var t in Find(targetOrId)) t.isPlaying = true;
        }

        public static void PlayBackwards(object targetOrId)
        {
            foreach (var t in Find(targetOrId)) { t.isBackwards = true; t.isPlaying = true; }
        }

        public static void Restart(object targetOrId, bool includeDelay = true)
        {
            foreach (var t in Find(targetOrId)) t.Restart(includeDelay);
        }

        public static bool IsTweening(object targetOrId)
        {
            foreach (var t in Find(targetOrId)) return true;
            return false;
        }
    }

    sealed class DOTweenComponent : MonoBehaviour
    {
        /// <summary>
        /// Every tween moves here in Update by scaled Time.deltaTime. DOTween can also run tweens
        /// set to late, fixed or unscaled-time updates from its runner, but this runner cannot.
        /// </summary>
        void Update() => DOTween.Update(Time.deltaTime);
    }
}
