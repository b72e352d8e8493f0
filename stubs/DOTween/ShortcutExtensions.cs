// Stands in for DOTween's shortcut extensions (DOMove, DOScale, DORotate, DOColor, ...) on Unity's own components.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        internal static TweenerCore<Vector3, Vector3, VectorOptions> V3(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            Vector3 endValue, float duration, bool snapping = false, AxisConstraint axis = AxisConstraint.None)
        {
            var t = DOTween.Make<Vector3, VectorOptions>(getter, setter, endValue, duration, null);
            t.target = target;
            t.plugOptions.snapping = snapping;
            t.plugOptions.axisConstraint = axis;
            t.eval = (tw, e) =>
            {
                Vector3 v = tw.startValue + (tw.endValue - tw.startValue) * e;
                if (snapping) v = new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z));
                if (axis == AxisConstraint.None) return v;
                Vector3 c = tw.getter();
                if (axis == AxisConstraint.X) c.x = v.x; else if (axis == AxisConstraint.Y) c.y = v.y; else c.z = v.z;
                return c;
            };
            return t;
        }

        internal static TweenerCore<float, float, NoOptions> F(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            var t = DOTween.To(getter, setter, endValue, duration);
            t.target = target;
            return t;
        }

        internal static TweenerCore<Color, Color, NoOptions> C(object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            var t = DOTween.Make<Color, NoOptions>(getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e);
            t.target = target;
            return t;
        }

        internal static TweenerCore<Color, Color, NoOptions> Fade(object target, DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            var t = DOTween.ToAlpha(getter, setter, endValue, duration);
            t.target = target;
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => V3(target, () => target.position, v => target.position = v, endValue, duration, snapping);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => V3(target, () => target.localPosition, v => target.localPosition = v, new Vector3(endValue, 0, 0), duration, snapping, AxisConstraint.X);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => V3(target, () => target.localPosition, v => target.localPosition = v, new Vector3(0, endValue, 0), duration, snapping, AxisConstraint.Y);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
            => V3(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        /// <summary>
        /// mode is ignored, so every rotation takes the short way on each axis, as DOTween's Fast
        /// mode does. In DOTween, FastBeyond360 turns the full difference past 360, and the
        /// axis-add modes add the value as a relative rotation.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(V3(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration));

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(V3(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration));

        // Fast mode: each angle takes the short way round.
        static TweenerCore<Vector3, Vector3, VectorOptions> Rotate(TweenerCore<Vector3, Vector3, VectorOptions> t)
        {
            t.eval = (tw, e) => tw.startValue + new Vector3(Short(tw.startValue.x, tw.endValue.x), Short(tw.startValue.y, tw.endValue.y),
                Short(tw.startValue.z, tw.endValue.z)) * e;
            return t;
        }

        static float Short(float from, float to)
        {
            float d = (to - from) % 360;
            return d > 180 ? d - 360 : d <= -180 ? d + 360 : d;
        }

        // Swings vibrato half-waves toward punch and back, shrinking to rest where it started.
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10)
        {
            var t = V3(target, () => target.localPosition, v => target.localPosition = v, punch, duration);
            t.eval = (tw, e) => tw.startValue + tw.endValue * (MathF.Sin(e * MathF.PI * Math.Max(1, vibrato)) * (1 - e));
            return t;
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration)
            => Anchor(target, endValue, duration, true);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration)
            => Anchor(target, endValue, duration, false);

        static TweenerCore<Vector2, Vector2, VectorOptions> Anchor(RectTransform target, float endValue, float duration, bool x)
        {
            var t = DOTween.Make<Vector2, VectorOptions>(() => target.anchoredPosition, v => target.anchoredPosition = v, new Vector2(endValue, endValue), duration, null);
            t.target = target;
            t.eval = (tw, e) =>
            {
                Vector2 c = target.anchoredPosition;
                if (x) c.x = tw.startValue.x + (tw.endValue.x - tw.startValue.x) * e; else c.y = tw.startValue.y + (tw.endValue.y - tw.startValue.y) * e;
                return c;
            };
            return t;
        }

        public static TweenerCore<float, float, NoOptions> DOOrthoSize(this Camera target, float endValue, float duration)
            => F(target, () => target.orthographicSize, v => target.orthographicSize = v, endValue, duration);

        public static TweenerCore<Color, Color, NoOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
            => C(target, () => target.color, c => target.color = c, endValue, duration);

        public static TweenerCore<Color, Color, NoOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
            => Fade(target, () => target.color, c => target.color = c, endValue, duration);

        public static void DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
