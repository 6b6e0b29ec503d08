// Stand-in for the Yarn dialogue runtime: an expression in a program's statements, as in <<if>>,
// <<set>>, option conditions and {inline} values, and the conversions between its values: numbers
// (float), strings and bools.
using System.Globalization;

namespace Yarn;

internal abstract class Expression
{
    public abstract object? Evaluate(Dialogue dialogue);

    public static float ToNumber(object? value) => value switch
    {
        null => 0,
        bool b => b ? 1 : 0,
        _ => Convert.ToSingle(value, CultureInfo.InvariantCulture),
    };

    public static bool ToBool(object? value) => value switch
    {
        null => false,
        bool b => b,
        string s => s.Length > 0,
        _ => ToNumber(value) != 0,
    };

    public static string ToText(object? value) => value switch
    {
        null => string.Empty,
        float f => f.ToString(CultureInfo.InvariantCulture),
        _ => Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty,
    };
}
