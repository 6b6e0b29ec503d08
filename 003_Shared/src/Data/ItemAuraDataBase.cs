using Shared.Models.Auras;

namespace Shared.Data;

/// <summary>
/// Item aura definitions by id. The first entry loaded for an id wins.
/// </summary>
public static class ItemAuraDataBase
{
    public static readonly Dictionary<string, ItemAura> AuraDataMap = new();

    public static void AddData(List<ItemAura> auras)
    {
        foreach (var aura in auras)
        {
            AuraDataMap.TryAdd(aura.Id, aura);
        }
    }

    public static ItemAura? GetAuraOrNull(string? id)
    {
        if (id != null && AuraDataMap.TryGetValue(id, out var aura))
            return aura;
        return null;
    }
}
