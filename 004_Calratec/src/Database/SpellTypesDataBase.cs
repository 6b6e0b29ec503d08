/*
 * Maps spell type ids to spell instances and provides a placeholder spell for unknown ids.
 * AddSpellTypes stores only each record's Spell. It warns on a duplicate id and keeps the later
 * entry.
 */
using Calratec.Data;
using Calratec.GameModels.Models.Spells;
using DorleZa.Shared.Helpers;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using System.Collections.Generic;

namespace Calratec.Database;

public static class SpellTypesDataBase
{
    public static readonly Dictionary<string, AbstractSpell> SpellTypeDataMap = new();

    /// <summary>
    /// The placeholder always refuses to cast and warns whenever its check runs; its cast action
    /// does nothing.
    /// </summary>
    public static readonly AbstractSpell MissingData = new SimpleSpell(canCastCheck: context =>
    {
        WarningHelper.Warning("Tried to cast missing spell");
        return CanCastSpellResult.False;
    },
    onCast: context =>
    {

    });

    public static void AddSpellTypes(List<SpellTypeData> spells)
    {
        foreach (var spell in spells)
        {
            var id = spell.Id;
            if (SpellTypeDataMap.ContainsKey(id))
            {
                WarningHelper.Warning($"Detected duplicate spell type id '{id}'.");
            }

            SpellTypeDataMap[id] = spell.Spell;
        }
    }

    public static AbstractSpell GetSpellOrMissing(string id)
    {
        // Null ids are checked even though the parameter is non-nullable, and they return the
        // placeholder.
        if (id is null) return MissingData;
        if (SpellTypeDataMap.TryGetValue(id, out var data)) return data;
        return MissingData;
    }

    public static AbstractSpell? GetSpellOrNull(string? id)
    {
        if(id is not null && SpellTypeDataMap.TryGetValue(id, out var data)) return data;
        return null;
    }
}
