using System.Globalization;

namespace Shared.Text;

public static class QuantityTextHelper
{
    /// <summary>
    /// A whole quantity as the player's culture writes it, with its thousands separators.
    /// </summary>
    public static string FormatQuantity(this int quantity) => quantity.ToString("N0", CultureInfo.CurrentCulture);
}
