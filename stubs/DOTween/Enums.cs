// Stands in for the DOTween tweening library (DG.Tweening): its enums (Ease, LoopType, RotateMode), the
// TweenCallback delegate, and the ease curves behind Ease. Only the members the scripts in src/ use.
// Written from the callers in src/; the curves are the common textbook easing formulas.
using System;

namespace DG.Tweening
{
    /// <summary>A callback without arguments (OnComplete, OnStart, InsertCallback).</summary>
    public delegate void TweenCallback();

    /// <summary>The ease curves the scripts pick. A tween without SetEase uses an out-quad curve.</summary>
    public enum Ease
    {
        Linear,
        InCubic,
        InOutCubic,
        InExpo,
        OutExpo,
        OutCirc,
        InBack,
        OutBack,
        InOutBack,
        OutBounce,
    }

    /// <summary>How a looping tween starts its next loop: from the start again, or back and forth.</summary>
    public enum LoopType
    {
        Restart,
        Yoyo,
    }

    /// <summary>Fast: the shortest way to the end angles. FastBeyond360: the end angles as given (-360 is a full turn).</summary>
    public enum RotateMode
    {
        Fast,
        FastBeyond360,
    }

    /// <summary>Maps the linear progress t (0..1) of a tween to its eased progress (0 at 0, 1 at 1; may overshoot between).</summary>
    internal static class EaseCurves
    {
        const float Back = 1.70158f;

        internal static float Evaluate(Ease? ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case null: return 1f - (1f - t) * (1f - t); // the default: out-quad
                case Ease.Linear: return t;
                case Ease.InCubic: return t * t * t;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Pow(-2f * t + 2f, 3) / 2f;
                case Ease.InExpo: return Pow(2f, 10f * t - 10f);
                case Ease.OutExpo: return 1f - Pow(2f, -10f * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InBack: return (Back + 1f) * t * t * t - Back * t * t;
                case Ease.OutBack:
                    {
                        float u = t - 1f;
                        return 1f + (Back + 1f) * u * u * u + Back * u * u;
                    }
                case Ease.InOutBack:
                    {
                        const float c = Back * 1.525f;
                        return t < 0.5f
                            ? (2f * t) * (2f * t) * ((c + 1f) * 2f * t - c) / 2f
                            : ((2f * t - 2f) * (2f * t - 2f) * ((c + 1f) * (2f * t - 2f) + c) + 2f) / 2f;
                    }
                case Ease.OutBounce: return OutBounce(t);
                default: return t;
            }
        }

        static float Pow(float x, float y) => (float)Math.Pow(x, y);

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
