// Stand-in for DOTween's Ease and RotateMode enums (DG.Tweening) and the ease curves the scripts use.
using System;

namespace DG.Tweening
{
    /// <summary>OutQuad is DOTween's default ease for tweeners; sequences default to Linear.</summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        InBack,
        OutBack,
        OutBounce,
    }

    /// <summary>FastBeyond360: the euler angles are tweened as given, turns beyond 360° included.</summary>
    public enum RotateMode
    {
        FastBeyond360,
    }

    internal static class Eases
    {
        private const float Overshoot = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InBack: return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
                case Ease.OutBounce: return Bounce(t);
                default: return t;
            }
        }

        private static float Bounce(float t)
        {
            const float k = 7.5625f;
            if (t < 1f / 2.75f) return k * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return k * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return k * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return k * t * t + 0.984375f;
        }
    }
}
