namespace DorleZa.Shared.Helpers;

public static class MathExtension
{
    /// <summary>
    /// The remainder that takes the sign of the divisor, so -1 mod 4 is 3, not -1.
    /// </summary>
    public static int Mod(this int value, int divisor)
    {
        var r = value % divisor;
        return r < 0 ? r + divisor : r;
    }

    /// <summary>
    /// The remainder that takes the sign of the divisor, so -1 mod 24 is 23.
    /// </summary>
    public static float Mod(this float value, float divisor)
    {
        var r = value % divisor;
        return r < 0 ? r + divisor : r;
    }

    /// <summary>
    /// Like MathF.Sign but gives 0 for NaN instead of throwing; infinities keep their sign.
    /// </summary>
    public static float SignSafe(this float value)
    {
        return value > 0f ? 1f : value < 0f ? -1f : 0f;
    }
}
