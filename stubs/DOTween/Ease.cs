// Stand-in for DOTween's Ease and its ease curves (the standard Penner equations DOTween uses).
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    internal static class EaseCurves
    {
        const float Overshoot = 1.70158f;

        /// <summary>The eased position for a linear position p (0 to 1); Unset eases as OutQuad, DOTween's default.</summary>
        internal static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InSine: return 1f - (float)Math.Cos(p * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(p * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * p) - 1f);
                case Ease.InQuad: return In(p, 2);
                case Ease.InOutQuad: return InOut(p, 2);
                case Ease.InCubic: return In(p, 3);
                case Ease.OutCubic: return Out(p, 3);
                case Ease.InOutCubic: return InOut(p, 3);
                case Ease.InQuart: return In(p, 4);
                case Ease.OutQuart: return Out(p, 4);
                case Ease.InOutQuart: return InOut(p, 4);
                case Ease.InQuint: return In(p, 5);
                case Ease.OutQuint: return Out(p, 5);
                case Ease.InOutQuint: return InOut(p, 5);
                case Ease.InExpo: return p <= 0f ? 0f : (float)Math.Pow(2, 10 * (p - 1));
                case Ease.OutExpo: return p >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * p);
                case Ease.InOutExpo:
                    if (p <= 0f || p >= 1f) return p <= 0f ? 0f : 1f;
                    return p < 0.5f ? (float)Math.Pow(2, 20 * p - 10) / 2 : (2f - (float)Math.Pow(2, -20 * p + 10)) / 2;
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1 - p * p);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (p - 1) * (p - 1));
                case Ease.InOutCirc:
                    return p < 0.5f ? (1f - (float)Math.Sqrt(1 - 4 * p * p)) / 2 : ((float)Math.Sqrt(1 - (2 - 2 * p) * (2 - 2 * p)) + 1f) / 2;
                case Ease.InElastic: return 1f - OutElastic(1f - p);
                case Ease.OutElastic: return OutElastic(p);
                case Ease.InOutElastic: return p < 0.5f ? (1f - OutElastic(1f - 2 * p)) / 2 : (1f + OutElastic(2 * p - 1)) / 2;
                case Ease.InBack: return p * p * ((Overshoot + 1) * p - Overshoot);
                case Ease.OutBack: return 1f + (Overshoot + 1) * (p - 1) * (p - 1) * (p - 1) + Overshoot * (p - 1) * (p - 1);
                case Ease.InOutBack:
                    const float s = Overshoot * 1.525f;
                    return p < 0.5f
                        ? (2 * p) * (2 * p) * ((s + 1) * 2 * p - s) / 2
                        : ((2 * p - 2) * (2 * p - 2) * ((s + 1) * (2 * p - 2) + s) + 2) / 2;
                case Ease.InBounce: return 1f - OutBounce(1f - p);
                case Ease.OutBounce: return OutBounce(p);
                case Ease.InOutBounce: return p < 0.5f ? (1f - OutBounce(1f - 2 * p)) / 2 : (1f + OutBounce(2 * p - 1)) / 2;
                default: return Out(p, 2);
            }
        }

        static float In(float p, int n) { return (float)Math.Pow(p, n); }

        static float Out(float p, int n) { return 1f - (float)Math.Pow(1 - p, n); }

        static float InOut(float p, int n) { return p < 0.5f ? (float)Math.Pow(2, n - 1) * (float)Math.Pow(p, n) : 1f - (float)Math.Pow(2 - 2 * p, n) / 2; }

        static float OutElastic(float p)
        {
            if (p <= 0f || p >= 1f) return p <= 0f ? 0f : 1f;
            return (float)(Math.Pow(2, -10 * p) * Math.Sin((10 * p - 0.75) * (2 * Math.PI / 3))) + 1f;
        }

        static float OutBounce(float p)
        {
            const float n = 7.5625f, d = 2.75f;
            if (p < 1f / d) return n * p * p;
            if (p < 2f / d) { p -= 1.5f / d; return n * p * p + 0.75f; }
            if (p < 2.5f / d) { p -= 2.25f / d; return n * p * p + 0.9375f; }
            p -= 2.625f / d;
            return n * p * p + 0.984375f;
        }
    }
}
