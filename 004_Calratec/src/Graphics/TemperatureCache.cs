using System;
using Microsoft.Xna.Framework;

namespace Calratec.Graphics;

public static class TemperatureCache
{
    /// <summary>
    /// Maps a temperature to a colour by blending the two neighbouring table entries; the table is
    /// indexed in steps of ten degrees.
    /// </summary>
    public static Vector3 GetColor(float temperature)
    {
        // Dividing by ten gives a fractional index. For example, 125 becomes 12.5: entries 12 and
        // 13 are blended half and half. Negative input clamps to entry 0, and input past the table
        // to its last entry.
        temperature = Math.Clamp(temperature/10, 0, TemperatureColors.Length - 1);
        var index1 = (int)temperature;
        var index2 = Math.Min(index1 + 1, TemperatureColors.Length - 1);
        // The fractional part is the blend weight between the lower and the upper entry.
        var colout = temperature-index1;
        return Vector3.Lerp(TemperatureColors[index1], TemperatureColors[index2], colout);
    }

    /// <summary>
    /// Components are on a 0–255 scale rather than 0–1, so callers must scale them before using
    /// them as a colour. Readonly fixes only the reference; elements stay writable and shared.
    /// </summary>
    public static readonly Vector3[] TemperatureColors = new[]
    {
        new Vector3(0, 0, 0),
        new Vector3(48, 0, 0),
        new Vector3(81, 63, 52),
        new Vector3(15, 52, 88),
        new Vector3(57, 54, 39),
        new Vector3(51, 85, 47),
        new Vector3(98, 59, 59),
        new Vector3(73, 72, 84),
        new Vector3(42, 82, 79),
        new Vector3(97, 91, 56),
        new Vector3(78, 99, 74),
        new Vector3(94, 96, 80),
        new Vector3(98, 105, 86),
        new Vector3(102, 116, 98),
        new Vector3(101, 124, 95),
        new Vector3(104, 135, 107),
        new Vector3(120, 130, 104),
        new Vector3(113, 141, 101),
        new Vector3(112, 163, 145),
        new Vector3(143, 143, 123),
        new Vector3(139, 163, 129),
        new Vector3(131, 162, 150),
        new Vector3(139, 174, 145),
        new Vector3(150, 191, 169),
        new Vector3(149, 206, 166),
        new Vector3(157, 205, 190),
        new Vector3(160, 197, 197),
        new Vector3(165, 196, 196),
        new Vector3(173, 200, 191),
        new Vector3(167, 200, 196),
        new Vector3(157, 202, 184),
        new Vector3(165, 201, 200),
        new Vector3(166, 201, 212),
        new Vector3(171, 207, 212),
        new Vector3(173, 212, 209),
        new Vector3(175, 216, 210),
        new Vector3(177, 218, 212),
        new Vector3(182, 222, 219),
        new Vector3(187, 229, 219),
        new Vector3(191, 230, 228),
    };
}
