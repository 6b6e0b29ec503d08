using Microsoft.Xna.Framework;

namespace Calratec;

/// <summary>
/// HSL colours, with every component from 0 to 1. Hue wraps around, so a drifting hue may leave
/// that range; saturation and lightness are clamped.
/// </summary>
public static class ColorHelper
{
    public static void Rgb2Hsl(Vector4 color, out float h, out float s, out float l)
    {
        float max = Math.Max(color.X, Math.Max(color.Y, color.Z));
        float min = Math.Min(color.X, Math.Min(color.Y, color.Z));
        l = (max + min) / 2;
        float delta = max - min;
        if (delta <= 0)
        {
            h = 0;
            s = 0;
            return;
        }

        s = l > 0.5f ? delta / (2 - max - min) : delta / (max + min);
        if (max == color.X)
            h = (color.Y - color.Z) / delta + (color.Y < color.Z ? 6 : 0);
        else if (max == color.Y)
            h = (color.Z - color.X) / delta + 2;
        else
            h = (color.X - color.Y) / delta + 4;
        h /= 6;
    }

    /// <summary>
    /// Sets the colour's red, green and blue; its alpha stays.
    /// </summary>
    public static void Hsl2Rgb(ref Vector4 color, float h, float s, float l)
    {
        Vector3 rgb = Hsl2RgbVector3(h, s, l);
        color.X = rgb.X;
        color.Y = rgb.Y;
        color.Z = rgb.Z;
    }

    public static Vector4 Hsl2RgbVector4(float h, float s, float l) => new(Hsl2RgbVector3(h, s, l), 1);

    public static Vector3 Hsl2RgbVector3(this Vector3 hsl) => Hsl2RgbVector3(hsl.X, hsl.Y, hsl.Z);

    public static Vector3 Hsl2RgbVector3(float h, float s, float l)
    {
        h -= MathF.Floor(h);
        s = MathHelper.Clamp(s, 0, 1);
        l = MathHelper.Clamp(l, 0, 1);
        if (s <= 0)
            return new Vector3(l);

        float q = l < 0.5f ? l * (1 + s) : l + s - l * s;
        float p = 2 * l - q;
        return new Vector3(HueToRgb(p, q, h + 1 / 3f), HueToRgb(p, q, h), HueToRgb(p, q, h - 1 / 3f));
    }

    /// <summary>
    /// Blends two HSL colours, turning the hue the short way around the circle.
    /// </summary>
    public static Vector3 HslLerp(this Vector3 from, Vector3 to, float amount)
    {
        float hueStep = to.X - from.X;
        if (hueStep > 0.5f)
            hueStep -= 1;
        else if (hueStep < -0.5f)
            hueStep += 1;
        float hue = from.X + hueStep * amount;
        return new Vector3(hue - MathF.Floor(hue), MathHelper.Lerp(from.Y, to.Y, amount), MathHelper.Lerp(from.Z, to.Z, amount));
    }

    private static float HueToRgb(float p, float q, float t)
    {
        if (t < 0) t += 1;
        if (t > 1) t -= 1;
        if (t < 1 / 6f) return p + (q - p) * 6 * t;
        if (t < 1 / 2f) return q;
        if (t < 2 / 3f) return p + (q - p) * (2 / 3f - t) * 6;
        return p;
    }
}
