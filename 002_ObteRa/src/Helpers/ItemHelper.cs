using Shared.Models.Items;

namespace ObteRa.Helpers;

/// <summary>
/// What items fetch when traded: their listed price times the amount, scaled by a world factor
/// (such as the selling factor) and rounded down. Items without trade data fetch nothing.
/// </summary>
public static class ItemHelper
{
    public static ulong GetModifiedPrice(ItemInstanceModel item, int? amount, float factor)
    {
        if (item.Data.Tradable == null)
        {
            return 0;
        }

        int count = amount ?? item.StackCount;
        if (count <= 0)
        {
            return 0;
        }

        return (ulong)MathF.Floor(item.Data.Tradable.Price * (float)count * factor);
    }

    public static ulong GetModifiedPriceStack(ItemInstanceModel item, float factor) =>
        GetModifiedPrice(item, item.StackCount, factor);
}
