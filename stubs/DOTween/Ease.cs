// Stands in for DOTween's Ease and its ease equations.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce,
    }

    static class EaseManager
    {
        // Each family after Linear comes as In, Out, InOut; Out and InOut are built from In.
        internal static float Evaluate(Ease ease, float t, float overshoot)
        {
            if (ease == Ease.Unset) ease = Ease.OutQuad;
            if (ease == Ease.Linear) return t;
            int family = ((int)ease - 2) / 3, kind = ((int)ease - 2) % 3;
            if (kind == 0) return In(family, t, overshoot);
            if (kind == 1) return 1 - In(family, 1 - t, overshoot);
            // InOutBack keeps the InBack overshoot here, where DOTween scales it by 1.525 for
            // InOut.
            return t < 0.5f ? In(family, 2 * t, overshoot) / 2 : 1 - In(family, 2 - 2 * t, overshoot) / 2;
        }

        static float In(int family, float t, float s)
        {
            switch (family)
            {
                case 0: return 1 - MathF.Cos(t * MathF.PI / 2);
                case 1: case 2: case 3: case 4: return MathF.Pow(t, family + 1);
                case 5: return t == 0 ? 0 : MathF.Pow(2, 10 * t - 10);
                case 6: return 1 - MathF.Sqrt(1 - t * t);
                // Elastic ignores amplitude and period here, while DOTween shapes its elastic
                // eases by both.
                case 7: return t == 0 || t == 1 ? t : -MathF.Pow(2, 10 * t - 10) * MathF.Sin((10 * t - 10.75f) * 2 * MathF.PI / 3);
                case 8: return (s + 1) * t * t * t - s * t * t;
                default: return 1 - OutBounce(1 - t);
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
            if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
            return n * (t -= 2.625f / d) * t + 0.984375f;
        }
    }
}
