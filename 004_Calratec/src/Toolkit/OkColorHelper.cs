/*
 * Converts colours between gamma-encoded sRGB, linear sRGB and OKLab, with the three channels held
 * in a Vector3. Going from sRGB to OKLab takes srgb_to_linear_srgb and then linear_srgb_to_oklab,
 * and the way back is oklab_to_linear_srgb and then linear_srgb_to_srgb. Each pair undoes the
 * other up to float rounding, and no step clamps its result to 0..1.
 */
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Helpers;

/// <summary>
/// Colour conversions between sRGB (0 to 1 per channel), linear sRGB and the OKLab colour space,
/// in which colours are blended so that a mix keeps its perceived lightness and hue.
/// </summary>
public static class OkColorHelper
{
    public static Vector3 srgb_to_linear_srgb(Vector3 c) =>
        new(ToLinear(c.X), ToLinear(c.Y), ToLinear(c.Z));

    public static Vector3 linear_srgb_to_srgb(Vector3 c) =>
        new(ToGamma(c.X), ToGamma(c.Y), ToGamma(c.Z));

    public static Vector3 linear_srgb_to_oklab(Vector3 c)
    {
        // MathF.Cbrt keeps the sign, so a negative mix (an out-of-gamut input) gives a negative l,
        // m or s instead of NaN.
        float l = MathF.Cbrt(0.4122214708f * c.X + 0.5363325363f * c.Y + 0.0514459929f * c.Z);
        float m = MathF.Cbrt(0.2119034982f * c.X + 0.6806995451f * c.Y + 0.1073969566f * c.Z);
        float s = MathF.Cbrt(0.0883024619f * c.X + 0.2817188376f * c.Y + 0.6299787005f * c.Z);

        return new Vector3(
            0.2104542553f * l + 0.7936177850f * m - 0.0040720468f * s,
            1.9779984951f * l - 2.4285922050f * m + 0.4505937099f * s,
            0.0259040371f * l + 0.7827717662f * m - 0.8086757660f * s);
    }

    public static Vector3 oklab_to_linear_srgb(Vector3 c)
    {
        float l = c.X + 0.3963377774f * c.Y + 0.2158037573f * c.Z;
        float m = c.X - 0.1055613458f * c.Y - 0.0638541728f * c.Z;
        float s = c.X - 0.0894841775f * c.Y - 1.2914855480f * c.Z;
        // Cubing undoes the cube roots taken in linear_srgb_to_oklab.
        l = l * l * l;
        m = m * m * m;
        s = s * s * s;

        return new Vector3(
            4.0767416621f * l - 3.3077115913f * m + 0.2309699292f * s,
            -1.2684380046f * l + 2.6097574011f * m - 0.3413193965f * s,
            -0.0041960863f * l - 0.7034186147f * m + 1.7076147010f * s);
    }

    /// <summary>
    /// Piecewise sRGB decoding: the lower part is a straight line, and the upper part is a 2.4
    /// power curve. For example, 0.5 gives ((0.5 + 0.055) / 1.055)^2.4 ≈ 0.214.
    /// </summary>
    private static float ToLinear(float x) =>
        x >= 0.04045f ? MathF.Pow((x + 0.055f) / 1.055f, 2.4f) : x / 12.92f;

    /// <summary>
    /// Inverse of ToLinear, with its breakpoint 0.0031308 lying where ToLinear's 0.04045 maps. A
    /// value above 1 is not clipped and comes out above 1.
    /// </summary>
    private static float ToGamma(float x) =>
        x >= 0.0031308f ? 1.055f * MathF.Pow(x, 1f / 2.4f) - 0.055f : 12.92f * x;
}
