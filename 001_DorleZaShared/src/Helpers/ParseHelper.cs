/*
 * Turns text into numbers, vectors, booleans, colours, sprite sheets and GUIDs, falling back to a
 * caller's default or a fixed value on null, blank or malformed input instead of throwing. Numbers
 * are parsed with the invariant culture, so '.' is the decimal separator. The vector parsers
 * expect the layout of MonoGame's Vector2 and Vector3 ToString text.
 */
using System;
using System.Globalization;
using System.Reflection;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Helpers;

public static class ParseHelper
{
    public static int ParseInt(this string? text, int def = 0)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return def;
        }

        // NumberStyles.Integer allows surrounding whitespace and a leading sign but no group
        // separators, so " -42 " gives -42 while "1,000" returns def.
        if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result))
        {
            return result;
        }

        return def;
    }

    /// <summary>
    /// Blank text reports false with 0; otherwise int.TryParse sets value, which is 0 when it
    /// fails.
    /// </summary>
    public static bool TryParseInt(string? text, out int value)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            value = 0;
            return false;
        }

        if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
        {
            return true;
        }

        return false;
    }

    public static long ParseLong(string? text, long def)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return def;
        }

        if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result))
        {
            return result;
        }

        return def;
    }

    public static bool TryParseLong(string? text, out long value)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            value = 0L;
            return false;
        }

        if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
        {
            return true;
        }

        return false;
    }

    public static ulong ParseULong(string? text, ulong def)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return def;
        }

        if (ulong.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result))
        {
            return result;
        }

        return def;
    }

    public static float ParseFloat(string? text, float def)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return def;
        }

        // NumberStyles.Float accepts a decimal point and an exponent, so "1.5e2" gives 150, while
        // "1,5" returns def in any locale.
        if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var result))
        {
            return result;
        }

        return def;
    }

    public static double ParseDouble(string? text, double def)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return def;
        }

        if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var result))
        {
            return result;
        }

        return def;
    }

    public static Vector2 ParseVector2(string? text, Vector2 def)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return def;
        }

        // Any other count of space-separated tokens, including one caused by a doubled space,
        // returns def.
        var args = text.Split(" ");
        if (args.Length != 2)
        {
            return def;
        }

        // Tokens shorter than the prefix return def.
        if (args[0].Length < 3 || args[1].Length < 3)
        {
            return def;
        }

        // For "{X:1.5 Y:-2}" the tokens are "{X:1.5" and "Y:-2}"; dropping three leading
        // characters, then two leading plus the closing brace, leaves "1.5" and "-2". A coordinate
        // that does not parse takes the matching component of def.
        var strX = args[0][3..];
        var strY = args[1][2..^1];

        var x = ParseFloat(strX, def.X);
        var y = ParseFloat(strY, def.Y);

        return new Vector2(x, y);
    }

    public static Vector3 ParseVector3(string? text, Vector3 def)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return def;
        }

        var args = text.Split(" ");
        if (args.Length != 3)
        {
            return def;
        }

        if (args[0].Length < 3 || args[1].Length < 2 || args[2].Length < 3)
        {
            return def;
        }

        // Same layout with three tokens: "{X:1 Y:2 Z:3}" yields "1", "2" and "3", and only the
        // last token carries the closing brace.
        var strX = args[0][3..];
        var strY = args[1][2..];
        var strZ = args[2][2..^1];

        var x = ParseFloat(strX, def.X);
        var y = ParseFloat(strY, def.Y);
        var z = ParseFloat(strZ, def.Z);

        return new Vector3(x, y, z);
    }

    public static bool ParseBool(string? text, bool def)
    {
        if (string.IsNullOrWhiteSpace(text))
            return def;
        // Only "true" and "false", in any casing, are recognised; "1" or "yes" return def.
        if (string.Equals(text, "true", StringComparison.OrdinalIgnoreCase))
            return true;
        if (string.Equals(text, "false", StringComparison.OrdinalIgnoreCase))
            return false;
        return def;
    }

    public static Color ParseColor(string? text, Color def)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return def;
        }

        text = text.ToLowerInvariant();
        // The text is looked up among Color's property names, ignoring case, so "cornflowerblue"
        // returns Color.CornflowerBlue; with no match, def is returned.
        var properties = typeof(Color).GetProperties();
        foreach (var property in properties)
        {
            if (string.Equals(property.Name, text, StringComparison.OrdinalIgnoreCase))
            {
                return (Color?) property.GetValue(null) ?? def;
            }
        }

        return def;
    }

    public static SpriteSheet ParseSpriteSheet(string? text)
    {
        if (string.IsNullOrWhiteSpace(text))
            return Content.UndefinedSprite;
        
        // Four '|'-separated parts are expected: rows, columns, a third part skipped here, and the
        // texture name, so "2|4|x|hero" gives a 2-row, 4-column sheet of "hero". Unparsable rows
        // or columns become 1, and any other part count gives Content.UndefinedSprite.
        var args = text.Split("|");

        if (args.Length != 4)
        {
            return Content.UndefinedSprite;
        }

        var rows = ParseInt(args[0], 1);
        var cols = ParseInt(args[1], 1);
        var textureName = args[3];

        return Content.SpriteSheet(textureName, rows, cols);
    }

    public static Guid ParseGuid(string? text)
    {
        // Null or malformed text yields Guid.Empty.
        if (Guid.TryParse(text, out var newGuid))
            return newGuid;

        return default;
    }
}
