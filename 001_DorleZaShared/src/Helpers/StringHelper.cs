/*
 * String helpers for stripping characters, capitalising the first letter and taking a length that
 * tolerates null.
 */
using System;
using System.Text;

namespace DorleZa.Shared.Helpers;

public static class StringHelper
{
    public static string RemoveSpecialCharacters(this string str)
    {
        var sb = new StringBuilder();
        foreach (var c in str)
        {
            // Only ASCII letters, digits, '.' and '_' are kept, so "my file-1.png" becomes
            // "myfile1.png".
            if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == '.' || c == '_')
            {
                sb.Append(c);
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Input must be non-empty since input[0] is read; "hello" becomes "Hello", with the rest kept
    /// as it is.
    /// </summary>
    public static string FirstCharToUpper(this string input) =>
        $"{input[0].ToString().ToUpper()}{input.AsSpan(1)}";

    public static int LengthOrDefault(this string? s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return 0;
        }

        return s.Length;
    }
}
