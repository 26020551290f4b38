/*
 * Each public helper turns t into a share p with progress and returns from + (to - from) * p, for
 * floats, for Vector3s, or for each byte channel of a Color32. progress clamps t first, and every
 * curve gives 0 at t = 0 and 1 at t = 1, so a t outside 0..1 yields exactly from or to.
 */
using UnityEngine;

// Easing curves: each goes from 'from' at t = 0 to 'to' at t = 1.
public static class EasingFunction
{
    public enum Ease
    {
        EaseOutQuad,
        EaseInOutQuad,
        EaseInCubic,
        EaseOutCubic,
        EaseInOutCubic,
        EaseOutQuint,
        EaseInOutSine,
        EaseInExpo,
        EaseOutExpo,
        EaseInBack,
        EaseInOutBack,
        EaseOutElastic
    }

    /// <summary>
    /// Sets the depth of the Back dip: with this value EaseInBack falls to about -0.1 near t = 0.42
    /// before rising to 1.
    /// </summary>
    private const float BackOvershoot = 1.70158f;

    public static float EaseFloat(Ease ease, float from, float to, float t)
    {
        return from + (to - from) * progress(ease, t);
    }

    public static Vector3 EaseVector3(Ease ease, Vector3 from, Vector3 to, float t)
    {
        return from + (to - from) * progress(ease, t);
    }

    public static Color32 EaseColor32(Ease ease, Color32 from, Color32 to, float t)
    {
        float p = progress(ease, t);
        return new Color32(channel(from.r, to.r, p), channel(from.g, to.g, p),
            channel(from.b, to.b, p), channel(from.a, to.a, p));
    }

    private static byte channel(byte from, byte to, float p)
    {
        // Rounds and clamps because Back and Elastic push p past 0..1: from 0 to 250 at p = 1.1
        // gives 275, which is kept as 255 rather than wrapping.
        return (byte)Mathf.Clamp(Mathf.RoundToInt(from + (to - from) * p), 0, 255);
    }

    // Share of the way from 'from' to 'to' at time t (0..1); may overshoot for Back and Elastic.
    private static float progress(Ease ease, float t)
    {
        t = Mathf.Clamp01(t);
        float u = 1 - t;

        switch (ease)
        {
            case Ease.EaseOutQuad:
                return 1 - u * u;
            case Ease.EaseInOutQuad:
                return t < 0.5f ? 2 * t * t : 1 - 2 * u * u;
            case Ease.EaseInCubic:
                return t * t * t;
            case Ease.EaseOutCubic:
                return 1 - u * u * u;
            case Ease.EaseInOutCubic:
                return t < 0.5f ? 4 * t * t * t : 1 - 4 * u * u * u;
            case Ease.EaseOutQuint:
                return 1 - u * u * u * u * u;
            case Ease.EaseInOutSine:
                return (1 - Mathf.Cos(Mathf.PI * t)) / 2;
            case Ease.EaseInExpo:
                // 2^(10t - 10) is still about 0.001 at t = 0, hence the exact 0 there; EaseOutExpo
                // below does the same for 1.
                return t == 0 ? 0 : Mathf.Pow(2, 10 * t - 10);
            case Ease.EaseOutExpo:
                return t == 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
            case Ease.EaseInBack:
                return t * t * ((BackOvershoot + 1) * t - BackOvershoot);
            case Ease.EaseInOutBack:
            {
                float s = BackOvershoot * 1.525f;
                // Each half is a Back curve on doubled time, halved in height; both branches give
                // 0.5 at t = 0.5, so they join.
                if (t < 0.5f)
                {
                    float a = 2 * t;
                    return a * a * ((s + 1) * a - s) / 2;
                }
                float b = 2 * t - 2;
                return (b * b * ((s + 1) * b + s) + 2) / 2;
            }
            case Ease.EaseOutElastic:
                // At t = 1 the formula gives about 1.0005, so both ends are returned unchanged.
                if (t == 0 || t == 1)
                {
                    return t;
                }
                return Mathf.Pow(2, -10 * t) * Mathf.Sin((10 * t - 0.75f) * (2 * Mathf.PI / 3)) + 1;
            default:
                return t;
        }
    }
}
