/*
 * Registers citizen aura definitions by id, setting each Name to a key built from the id, and
 * resolves ids to the aura, to null, or to a shared placeholder.
 */
using DorleZa.Shared.Helpers;
using Shared.Models.Auras;

namespace Shared.Data;

public static class CitizenAuraDatabase
{
    public const string SuffixName = "*citizenaura:name";
    public static readonly Dictionary<string, CitizenAuraInfo> DataMap = new();

    public static readonly CitizenAuraInfo MissingAura = new()
    {
        Id = "error",
        StatsToAdd = [],
        Name = "Error",
        Icon = "sam",
        Type = CitizenAuraType.Default,
    };

    public static void AddData(List<CitizenAuraInfo> auras)
    {
        foreach (var data in auras)
        {
            // Whatever Name was loaded is replaced, e.g. id "calm" gets "calm*citizenaura:name".
            data.Name = data.Id + SuffixName;
            // On a duplicate id the first aura stays registered and the later one is dropped.
            if (!DataMap.TryAdd(data.Id, data))
            {
                WarningHelper.Warning($"Duplicate data for citizen aura '{data.Id}' found when loading database.");
            }
        }
    }

    public static CitizenAuraInfo? GetAuraOrNull(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out CitizenAuraInfo? data))
        {
            return data;
        }

        return null;
    }


    /// <summary>
    /// Returns MissingAura for both a null id and an unknown one, never null.
    /// </summary>
    public static CitizenAuraInfo GetAuraOrMissing(string? id)
    {
        if (id == null)
        {
            return MissingAura;
        }

        if (DataMap.TryGetValue(id, out CitizenAuraInfo? data))
        {
            return data;
        }
        
        return MissingAura;
    }
}
