/*
 * Keeps one shared table of aura definitions keyed by Id. AddData fills it, and two lookups read
 * it; they differ only in what they return for a null or unknown id. AddData keeps the first
 * definition seen for each id and skips later ones without a warning, so load order decides which
 * one wins.
 */
using System.Collections.Generic;
using Shared.Aura.Args;
using Shared.Models.Auras;

namespace Shared.Data;

public static class AuraDataBase
{
    public static readonly Dictionary<string, EntityAuraInfo> AuraDataMap = new();

    /// <summary>
    /// GetAuraOrMissing returns this fallback so callers always get a usable definition. Its args
    /// factory ignores its input and builds empty simple args.
    /// </summary>
    public static readonly EntityAuraInfo MissingAura = new()
    {
        Id = "error",
        GetStateArgs = static _ => new SimpleAuraArgs(),
        AuraTypeId = "auratype:simple_aura",
        AuraDisplayId = "error",
        AuraStatusTypeId = "status:other_aura_type",
        IsBuff = true
    };

    public static void AddData(List<EntityAuraInfo> auras)
    {
        foreach (var aura in auras)
        {
            if (AuraDataMap.ContainsKey(aura.Id))
                continue;
            AuraDataMap[aura.Id] = aura;
        }
    }
    
    public static EntityAuraInfo GetAuraOrNull(string id)
    {
        if (id is not null && AuraDataMap.TryGetValue(id, out var aura))
            return aura;
        return null;
    }
    
    public static EntityAuraInfo GetAuraOrMissing(string id)
    {
        if (id is null)
            return MissingAura;
        if (AuraDataMap.TryGetValue(id, out var aura))
            return aura;
        return MissingAura;
    }
}
