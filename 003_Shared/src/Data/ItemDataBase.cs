using Shared.Models.Items;

namespace Shared.Data;

/// <summary>
/// Item definitions by id, with a placeholder returned for unknown ids.
/// </summary>
public static class ItemDataBase
{
    public static readonly Dictionary<string, ItemData> DataMap = new();

    public static readonly ItemData MissingData = new()
    {
        Id = "error:id_not_found",
        Name = "Missing item",
        Icon = "error",
        MaxStackSize = 1,
    };

    /// <summary>
    /// A later entry with the same id replaces the earlier one.
    /// </summary>
    public static void AddItems(List<ItemData> items)
    {
        foreach (ItemData item in items)
        {
            DataMap[item.Id] = item;
        }
    }

    public static ItemData GetItemDataOrMissing(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out ItemData? data))
        {
            return data;
        }

        return MissingData;
    }

    public static ItemData? GetItemDataOrNull(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out ItemData? data))
        {
            return data;
        }

        return null;
    }

    public static string GetIconForItem(string? id) => GetItemDataOrMissing(id).Icon;
}
