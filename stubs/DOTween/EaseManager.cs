// Stand-in for DOTween (Demigiant): the easing curves. Evaluate maps elapsed time to the eased
// fraction of the change (0 at the start, 1 at the end; Back and Elastic overshoot), computed with
// the standard easing equations.
using System;

namespace DG.Tweening.Core
{
    public static class EaseManager
    {
        private const float PiOver2 = (float) (Math.PI / 2);
        private const float TwoPi = (float) (Math.PI * 2);

        public static float Evaluate(Ease easeType, float time, float duration, float overshootOrAmplitude, float period)
        {
            if (duration <= 0)
            {
                return 1;
            }
            float t = time / duration;
            if (t <= 0)
            {
                return easeType == Ease.Unset ? 0 : Curve(easeType, 0, overshootOrAmplitude, period);
            }
            if (t >= 1)
            {
                return 1;
            }
            return Curve(easeType, t, overshootOrAmplitude, period);
        }

        private static float Curve(Ease ease, float t, float s, float period)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float) Math.Cos(t * PiOver2);
                case Ease.OutSine: return (float) Math.Sin(t * PiOver2);
                case Ease.InOutSine: return -0.5f * ((float) Math.Cos(Math.PI * t) - 1);
                case Ease.InQuad: return In(t, 2);
                case Ease.OutQuad: return Out(t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t == 0 ? 0 : (float) Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t == 1 ? 1 : 1 - (float) Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t == 0 || t == 1)
                    {
                        return t;
                    }
                    return t < 0.5f ? 0.5f * (float) Math.Pow(2, 20 * t - 10) : 1 - 0.5f * (float) Math.Pow(2, -20 * t + 10);
                case Ease.InCirc: return 1 - (float) Math.Sqrt(1 - t * t);
                case Ease.OutCirc: return (float) Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? 0.5f * (1 - (float) Math.Sqrt(1 - 4 * t * t))
                        : 0.5f * ((float) Math.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1);
                case Ease.InElastic: return -Elastic(t - 1, 1, s, period == 0 ? 0.3f : period);
                case Ease.OutElastic: return Elastic(t, -1, s, period == 0 ? 0.3f : period) + 1;
                case Ease.InOutElastic:
                    {
                        float p = period == 0 ? 0.45f : period;
                        return t < 0.5f ? -0.5f * Elastic(2 * t - 1, 1, s, p) : 0.5f * Elastic(2 * t - 1, -1, s, p) + 1;
                    }
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack:
                    {
                        float u = t - 1;
                        return u * u * ((s + 1) * u + s) + 1;
                    }
                case Ease.InOutBack:
                    {
                        float k = s * 1.525f;
                        float u = 2 * t;
                        if (u < 1)
                        {
                            return 0.5f * (u * u * ((k + 1) * u - k));
                        }
                        u -= 2;
                        return 0.5f * (u * u * ((k + 1) * u + k) + 2);
                    }
                case Ease.InBounce: return 1 - OutBounce(1 - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? 0.5f * (1 - OutBounce(1 - 2 * t)) : 0.5f * OutBounce(2 * t - 1) + 0.5f;
                // The period is not passed to the flash curves in this stub, so every swing keeps
                // its full size; in DOTween a period between -1 and 1 makes the flashes weaken or
                // strengthen over time.
                case Ease.Flash: return Flash(t, s);
                case Ease.InFlash: return Flash(t, s) * t;
                case Ease.OutFlash: return 1 - (1 - Flash(t, s)) * (1 - t);
                case Ease.InOutFlash: return t < 0.5f ? Flash(t, s) * 2 * t : 1 - (1 - Flash(t, s)) * (2 - 2 * t);
                default: return Out(t, 2);
            }
        }

        private static float In(float t, int power)
        {
            return (float) Math.Pow(t, power);
        }

        private static float Out(float t, int power)
        {
            return 1 - (float) Math.Pow(1 - t, power);
        }

        private static float InOut(float t, int power)
        {
            return t < 0.5f ? (float) Math.Pow(2, power - 1) * (float) Math.Pow(t, power) : 1 - (float) Math.Pow(2 - 2 * t, power) / 2;
        }

        /// <summary>The damped sine of the elastic curves: amplitude * 2^(10 * decay * u) * sin((u - shift) * 2pi / period).</summary>
        private static float Elastic(float u, float decay, float amplitude, float period)
        {
            float shift;
            if (amplitude < 1)
            {
                amplitude = 1;
                shift = period / 4;
            }
            else
            {
                shift = period / TwoPi * (float) Math.Asin(1 / amplitude);
            }
            return amplitude * (float) Math.Pow(2, 10 * decay * u) * (float) Math.Sin((u - shift) * TwoPi / period);
        }

        private static float OutBounce(float t)
        {
            if (t < 1 / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2 / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }

        /// <summary>Swings between start and end: overshoot (rounded) full swings out, the last one
        /// ending on the end value.</summary>
        private static float Flash(float t, float overshoot)
        {
            // The count of half swings is always odd here. For example, overshoot 2 gives 3 half
            // swings (0 up to 1, back to 0, up to 1), so an even count still ends on the end
            // value. In DOTween, an even flash count ends the tween on the start value.
            int halfSwings = 2 * Math.Max(1, (int) Math.Round(overshoot)) - 1;
            float phase = t * halfSwings;
            int index = (int) phase;
            float frac = phase - index;
            return index % 2 == 0 ? frac : 1 - frac;
        }
    }
}
