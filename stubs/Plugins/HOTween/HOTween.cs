// Stands in for HOTween's core (Holoville.HOTween): the ease types, their functions and the default ease settings
// that the program's TweenVar reads.
using System;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    /// <summary>
    /// Only the linear, sine, quadratic and cubic eases are kept here, unlike HOTween's EaseType,
    /// which also has others such as the Back, Elastic and Bounce eases.
    /// </summary>
    public enum EaseType
    {
        Linear,
        EaseInSine, EaseOutSine, EaseInOutSine,
        EaseInQuad, EaseOutQuad, EaseInOutQuad,
        EaseInCubic, EaseOutCubic, EaseInOutCubic,
    }

    public static class HOTween
    {
        public static float defEaseOvershootOrAmplitude = 1.70158f;
        public static float defEasePeriod = 0f;
    }
}

namespace Holoville.HOTween.Core
{
    public static class TweenDelegate
    {
        /// <summary>Value at elapsed time t of a tween from b changing by c over d.</summary>
        public delegate float EaseFunc(float t, float b, float c, float d, float overshootOrAmplitude, float period);
    }

    public class EaseInfo
    {
        public TweenDelegate.EaseFunc ease;

        EaseInfo(TweenDelegate.EaseFunc ease) { this.ease = ease; }

        public static EaseInfo EaseInfoByEnum(EaseType t)
        {
            switch (t)
            {
                case EaseType.EaseInSine: return new EaseInfo((e, b, c, d, o, p) => -c * (float)Math.Cos(e / d * (Math.PI / 2)) + c + b);
                case EaseType.EaseOutSine: return new EaseInfo((e, b, c, d, o, p) => c * (float)Math.Sin(e / d * (Math.PI / 2)) + b);
                case EaseType.EaseInOutSine: return new EaseInfo((e, b, c, d, o, p) => -c / 2 * ((float)Math.Cos(Math.PI * e / d) - 1) + b);
                case EaseType.EaseInQuad: return new EaseInfo((e, b, c, d, o, p) => c * (e /= d) * e + b);
                case EaseType.EaseOutQuad: return new EaseInfo((e, b, c, d, o, p) => -c * (e /= d) * (e - 2) + b);
                case EaseType.EaseInOutQuad: return new EaseInfo((e, b, c, d, o, p) => (e /= d * 0.5f) < 1 ? c * 0.5f * e * e + b : -c * 0.5f * ((--e) * (e - 2) - 1) + b);
                case EaseType.EaseInCubic: return new EaseInfo((e, b, c, d, o, p) => c * (e /= d) * e * e + b);
                case EaseType.EaseOutCubic: return new EaseInfo((e, b, c, d, o, p) => c * ((e = e / d - 1) * e * e + 1) + b);
                case EaseType.EaseInOutCubic: return new EaseInfo((e, b, c, d, o, p) => (e /= d * 0.5f) < 1 ? c * 0.5f * e * e * e + b : c * 0.5f * ((e -= 2) * e * e + 2) + b);
                default: return new EaseInfo((e, b, c, d, o, p) => d > 0 ? c * e / d + b : b + c);
            }
        }
    }
}
