// Stands in for DOTween (DG.Tweening): Tween, Tweener, TweenerCore and Sequence, played on the frame loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue, endValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        internal Func<T1, T2> capture;
        internal Func<TweenerCore<T1, T2, TPlugOptions>, float, T1> eval;
        internal Action<TweenerCore<T1, T2, TPlugOptions>> onStartup;
        bool fromSet;

        internal override void Startup()
        {
            if (!fromSet) startValue = capture(getter());
            onStartup?.Invoke(this);
        }

        internal override void Render(float percent) => setter(eval(this, Eased(percent)));

        // From: the given end becomes the start and the target jumps there now.
        internal override void ApplyFrom()
        {
            if (noFrom) return;
            T2 current = capture(getter());
            startValue = endValue;
            endValue = current;
            fromSet = startedUp = true;
            onStartup?.Invoke(this);
            setter(eval(this, 0));
        }

        public TweenerCore<T1, T2, TPlugOptions> ChangeStartValue(T2 newStartValue)
        {
            startValue = newStartValue;
            // The tween is not rewound and its elapsed time stays as it was, whereas DOTween's
            // ChangeStartValue also rewinds the tween.
            fromSet = true;
            return this;
        }

        // Takes the new end and starts over from where the target is now, still playing.
        public TweenerCore<T1, T2, TPlugOptions> ChangeEndValue(T2 newEndValue)
        {
            endValue = newEndValue;
            // With fromSet and startedUp cleared, the next GoTo runs Startup again, which reads
            // the target, so the start always becomes the target's current value. DOTween's
            // ChangeEndValue keeps the old start unless its snapStartValue argument is true, and
            // this stub has no such argument.
            fromSet = startedUp = false;
            elapsed = 0;
            isComplete = false;
            return this;
        }
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only two loop types are defined here; DOTween also has Incremental.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// Only Fast is defined here; DOTween also has FastBeyond360, WorldAxisAdd and LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast }
    public enum AxisConstraint { None, X, Y, Z, W }
    /// <summary>
    /// Only None and All are defined here; DOTween also has Uppercase, Lowercase, Numerals and
    /// Custom.
    /// </summary>
    public enum ScrambleMode { None, All }

    public abstract class Tween
    {
        public object id;
        public object target;
        public float duration;
        public Ease easeType = Ease.OutQuad;
        public TweenCallback onStart, onUpdate, onComplete;
        public bool active = true;
        internal float delay, overshoot = 1.70158f, elapsed, delayElapsed;
        internal AnimationCurve easeCurve;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool autoKill = true, isPlaying = true, isBackwards, isComplete, startedUp, started, isSequenced, noFrom;
        internal SpecialStartupMode startupMode;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        internal virtual void Startup() { }
        internal abstract void Render(float percent);

        internal float Eased(float p)
        {
            if (easeCurve != null) return easeCurve.Evaluate(p);
            return EaseManager.Evaluate(easeType, p, overshoot);
        }

        // One frame of a root tween: delay first, then time moves forward or backward.
        internal void Tick(float dt)
        {
            if (!active || !isPlaying) return;
            if (TargetGone) { active = false; return; }
            if (!isBackwards && delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            GoTo(isBackwards ? elapsed - dt : elapsed + dt, !isBackwards);
        }

        internal void GoTo(float e, bool forward)
        {
            float full = FullDuration;
            e = Math.Clamp(e, 0f, full);
            if (!startedUp) { startedUp = true; Startup(); }
            if (!started) { started = true; onStart?.Invoke(); if (!active) return; }
            elapsed = e;
            if (!forward && e < full) isComplete = false;
            RenderAt(e);
            if (!active) return;
            onUpdate?.Invoke();
            if (!active) return;
            if (forward && e >= full && !isComplete)
            {
                isComplete = true;
                if (!isSequenced) isPlaying = false;
                onComplete?.Invoke();
                if (autoKill && !isSequenced) Kill();
            }
            else if (!forward && e <= 0 && !isSequenced) isPlaying = false;
        }

        // Maps the elapsed time to the position inside the current loop (yoyo loops run back).
        internal void RenderAt(float e)
        {
            if (duration <= 0) { Render(1); return; }
            int loop = (int)(e / duration);
            float local = e - loop * duration;
            if (loops > 0 && e >= FullDuration) { loop = loops - 1; local = duration; }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = duration - local;
            Render(local / duration);
        }

        internal virtual void Rewind(bool includeDelay)
        {
            elapsed = 0;
            delayElapsed = includeDelay ? 0 : delay;
            isComplete = false;
            if (startedUp) RenderAt(0);
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && !isComplete && loops >= 0) GoTo(FullDuration, true);
            if (!active) return;
            active = false;
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void ApplyFrom();
    }

    public sealed class Sequence : Tween
    {
        sealed class Item { public float at; public Tween tween; public TweenCallback callback; public bool fired; }
        readonly List<Item> items = new List<Item>();
        float lastInsert;

        internal Sequence() { easeType = Ease.Linear; }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(lastInsert, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            t.isSequenced = true;
            t.isPlaying = true;
            items.Add(new Item { at = atPosition, tween = t });
            lastInsert = atPosition;
            duration = Math.Max(duration, atPosition + t.delay + t.FullDuration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { at = duration, callback = callback });
            return this;
        }

        internal override void Render(float percent)
        {
            float pos = Eased(percent) * duration;
            for (int i = 0; i < items.Count && active; i++)
            {
                var item = items[i];
                float local = pos - item.at;
                if (item.callback != null)
                {
                    if (!item.fired && local >= 0) { item.fired = true; item.callback(); }
                    continue;
                }
                var t = item.tween;
                if (!t.active) continue;
                if (t.TargetGone) { t.active = false; continue; }
                if (local < t.delay)
                {
                    if (t.startedUp && t.elapsed > 0) t.GoTo(0, false);
                    continue;
                }
                float e = Math.Min(local - t.delay, t.FullDuration);
                if (t.isComplete && e >= t.elapsed) continue;
                t.GoTo(e, true);
            }
        }

        internal override void Rewind(bool includeDelay)
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                items[i].fired = false;
                if (items[i].tween != null) items[i].tween.Rewind(true);
            }
            base.Rewind(includeDelay);
        }
    }
}

namespace DG.Tweening.Core.Enums
{
    public enum SpecialStartupMode { None, SetPunch }
}
