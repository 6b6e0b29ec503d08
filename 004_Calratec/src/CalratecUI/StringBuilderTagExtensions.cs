using System.Text;

namespace Calratec.CalratecUI;

public static class StringBuilderTagExtensions
{
    /// <summary>
    /// Appends a rich-text colour tag, /c[#RRGGBB], for the hex colour given without its '#'.
    /// </summary>
    public static StringBuilder AppendTag(this StringBuilder builder, string hexColor) =>
        builder.Append("/c[#").Append(hexColor).Append(']');
}
