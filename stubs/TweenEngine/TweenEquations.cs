// Stands in for the TweenEngine library (no registry serves it): the easing equations.
using System;

namespace TweenEngine
{
    /// <summary>
    /// Maps the elapsed fraction of a tween (0 to 1) to the fraction of the way to its target.
    /// </summary>
    public class TweenEquation
    {
        readonly Func<float, float> compute;

        public TweenEquation(Func<float, float> compute)
        {
            this.compute = compute;
        }

        public float apply(float t)
        {
            return compute(t);
        }
    }

    public static class TweenEquations
    {
        const float Back = 1.70158f;

        public static readonly TweenEquation easeNone = new TweenEquation(t => t);
        public static readonly TweenEquation easeInSine = new TweenEquation(t => 1 - MathF.Cos(t * MathF.PI / 2));
        public static readonly TweenEquation easeOutCubic = new TweenEquation(t => (t - 1) * (t - 1) * (t - 1) + 1);
        public static readonly TweenEquation easeOutExpo = new TweenEquation(t => t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t));
        public static readonly TweenEquation easeOutBack = new TweenEquation(t => (t - 1) * (t - 1) * ((Back + 1) * (t - 1) + Back) + 1);
        public static readonly TweenEquation easeInOutBack = new TweenEquation(t =>
        {
            float s = Back * 1.525f, u = 2 * t;
            if (u < 1) return 0.5f * u * u * ((s + 1) * u - s);
            u -= 2;
            return 0.5f * (u * u * ((s + 1) * u + s) + 2);
        });
        // Period 0.3, a quarter period of phase shift, no amplitude boost.
        public static readonly TweenEquation easeOutElastic = new TweenEquation(t =>
            t <= 0 || t >= 1 ? t : MathF.Pow(2, -10 * t) * MathF.Sin((t - 0.075f) * 2 * MathF.PI / 0.3f) + 1);
        // Period 0.45 over the doubled time scale.
        public static readonly TweenEquation easeInOutElastic = new TweenEquation(t =>
        {
            if (t <= 0 || t >= 1) return t;
            float u = 2 * t - 1, wave = MathF.Sin((u - 0.1125f) * 2 * MathF.PI / 0.45f);
            return u < 0 ? -0.5f * MathF.Pow(2, 10 * u) * wave : 0.5f * MathF.Pow(2, -10 * u) * wave + 1;
        });
    }
}
