namespace Calratec.Graphics;

/// <summary>
/// How a particle or a light fades over its life. FadeTime is the length of each fade in seconds.
/// </summary>
public struct Fade
{
    public enum FadeType
    {
        /// <summary>
        /// Full strength, then down to nothing over the last FadeTime seconds of the life.
        /// </summary>
        FadeOut,
        /// <summary>
        /// Up from nothing over the first FadeTime seconds and down again over the last ones.
        /// </summary>
        FadeInAndOut,
        /// <summary>
        /// Down from full strength to nothing evenly over the whole life.
        /// </summary>
        FadeOverTime,
    }

    public FadeType Type;
    public float FadeTime;

    /// <summary>
    /// The strength, from 0 to 1, at the given time of a life that lasts duration seconds.
    /// </summary>
    public static float GetTransparencyMultiplier(float time, float duration, FadeType type, float fadeTime)
    {
        var remaining = duration - time;
        var multiplier = type switch
        {
            FadeType.FadeOut => fadeTime > 0 ? remaining / fadeTime : 1f,
            FadeType.FadeInAndOut => fadeTime > 0 ? MathF.Min(time, remaining) / fadeTime : 1f,
            FadeType.FadeOverTime => duration > 0 ? remaining / duration : 0f,
            _ => 1f,
        };
        return Math.Clamp(multiplier, 0f, 1f);
    }
}
