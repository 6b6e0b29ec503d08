/*
 * Keeps one AbstractServerSpell per spell type id, taken from the Spell of each
 * ServerSpellTypeData. For a repeated id, the last one is kept after a warning.
 * GetSpellTypeOrMissing falls back to MissingData, GetSpellOrNull returns null, and both treat a
 * null id as a miss.
 */
using ObteRa.Data.DataModels;
using ObteRa.Models.Spells;
using Shared.Combat.Spells;
using DorleZa.Shared.Helpers;

namespace ObteRa.Database;

public static class ServerSpellTypesDataBase
{
    public static readonly Dictionary<string, AbstractServerSpell> ServerSpellTypeDataMap = new();
    /// <summary>
    /// Fallback spell built from a lambda that always returns CanCastSpellResult.Error and a lambda
    /// that does nothing. Every miss shares this one instance.
    /// </summary>
    public static readonly AbstractServerSpell MissingData = new ServerSimpleSpell(_ => CanCastSpellResult.Error, _ => { });
        
    public static void AddSpellTypes(List<ServerSpellTypeData> spells)
    {
        foreach (var spell in spells)
        {
            var id = spell.Id;
            if (ServerSpellTypeDataMap.ContainsKey(id))
                ServerWarningHelper.Warning($"Detected duplicate spell type id '{id}'.");
            ServerSpellTypeDataMap[id] = spell.Spell;
        }
    }

    public static AbstractServerSpell GetSpellTypeOrMissing(string? id)
    {
        if (id != null && ServerSpellTypeDataMap.TryGetValue(id, out var itemListData))
        {
            return itemListData;
        }
        return MissingData;
    }

    public static AbstractServerSpell? GetSpellOrNull(string? id)
    {
        if (id != null && ServerSpellTypeDataMap.TryGetValue(id, out var itemListData))
        {
            return itemListData;
        }
        return null;
    }
}
