/*
 * Extension helpers that decide whether an item or item definition counts as money and compute an
 * item's value from its tradable price.
 */
using Shared.Models.Items;

namespace Shared.Inventory;

public static class ItemInstanceExtensions
{
    /// <summary>
    /// Null-safe, so callers can pass empty slots directly.
    /// </summary>
    public static bool IsMoney(this ItemInstanceModel? item)
    {
        return item != null && item.Data.IsMoney();
    }

    /// <summary>
    /// Returns 0 for an empty or negative stack and for items without tradable data. Otherwise it
    /// returns the price times the stack count.
    /// </summary>
    public static UInt64 GetMoneyValue(this ItemInstanceModel item)
    {
        if (item.StackCount <= 0)
        {
            return 0;
        }

        if (item.Data.Tradable == null)
        {
            return 0;
        }

        return (item.Data.Tradable?.Price ?? 1) * (UInt64)item.StackCount;
    }

    /// <summary>
    /// Same as the overload above, but values only stack units and throws if that is more than the
    /// item holds.
    /// </summary>
    public static UInt64 GetMoneyValue(this ItemInstanceModel item, int stack)
    {
        if (stack > item.StackCount)
        {
            throw new ArgumentOutOfRangeException($"Stack size is {item.StackCount} and we asked for a stack for {stack}");
        }

        if (item.StackCount <= 0)
        {
            return 0;
        }

        if (item.Data.Tradable == null)
        {
            return 0;
        }

        return (item.Data.Tradable?.Price ?? 1) * (UInt64)stack;
    }

    public static bool IsMoney(this ItemData itemData)
    {
        // Matches one of four fixed ids exactly.
        return itemData.Id is "money" or "money:1" or "money:2" or "money:3";
    }
}
