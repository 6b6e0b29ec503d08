/*
 * Stores spell definitions in a static map keyed by id and filled by AddData. AddData turns any
 * non-null display name into an id-based text key and warns on duplicate ids. Lookups either
 * return null or build a fresh placeholder spell that records the requested id.
 */
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using Shared.Data;
using Shared.Models.Spells;
using Shared.Text;

namespace Shared.Data;

public static class SpellDataBase
{
    public const string SuffixName = "*spell:name";

    public static readonly Dictionary<string, SpellDataModel> DataMap = new();
    public static readonly SpellDataModel MissingData = new()
    {
        Id = "missing_spell",
        CanHit = ProjectileHitFlags.NoSharedFaction,
        SpellTypeArgs = null
    };


    public static void AddData(List<SpellDataModel> spells)
    {
        foreach (SpellDataModel data in spells)
        {
            // Only a display name that is present gets replaced, so id "fireball" gives
            // "fireball*spell:name", while a null name stays null.
            if (data.DisplayName != null)
                data.DisplayName = data.Id + SuffixName;
                
            // When an id is duplicated, the first spell stays in the map.
            if (!DataMap.TryAdd(data.Id, data))
            {
                ServerWarningHelper.Warning($"Duplicate data for spell '{data.Id}' found when loading database.");
            }
        }
    }

    public static SpellDataModel GetSpellOrMissing(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out SpellDataModel? wpn))
            return wpn;

        ServerWarningHelper.Warning("SpellDataBase: Got missing spell for id " + id);

        // A new object is built on each call, with SpellTypeId set to the requested id, or to
        // empty for null, so changing one result leaves the others untouched.
        return new SpellDataModel
        {
            Id = "missing_spell",
            CanHit = ProjectileHitFlags.NoSharedFaction,
            SpellTypeArgs = null,
            SpellTypeId = id ?? string.Empty
        };
    }
    
    public static SpellDataModel? GetSpellOrNull(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out SpellDataModel? wpn))
            return wpn;

        return null;
    }
}
