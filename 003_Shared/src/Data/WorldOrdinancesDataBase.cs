/*
 * Keeps a static registry of world ordinances keyed by id. AddWorldOrdinances fills it and
 * rewrites each ordinance's Name and Description as text keys built from its id. The three lookups
 * read the same map and differ only in what they give back for an unknown id: null, the shared
 * MissingData placeholder, or false together with a warning.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DorleZa.Shared.Helpers;
using Shared.Models.Gods;
using Shared.Text;

namespace Shared.Data;

public static class WorldOrdinancesDataBase
{
    public const string SuffixName = "*world_ordinance:name";
    public const string SuffixDescription = "*world_ordinance:description";

    public static readonly Dictionary<string, WorldOrdinance> DataMap = new();

    public static readonly WorldOrdinance MissingData = new()
    {
        Id = "error:id_not_found",
        Name = (StringId)"Error",
        Description = (StringId)"",
        IconId = "bjorn",
    };

    public static void AddWorldOrdinances(List<WorldOrdinance> ordinances)
    {
        foreach(WorldOrdinance o in ordinances)
        {
            string id = o.Id;
            // Any Name or Description already set is replaced. For example, id "x" gets the name
            // key "x*world_ordinance:name".
            o.Name = (StringId)(o.Id + SuffixName);
            o.Description = (StringId)(o.Id + SuffixDescription);
            // On a duplicate id the first ordinance stays registered. The later one still has its
            // keys rewritten but is only reported.
            if (!DataMap.TryAdd(id, o))
            {
                ServerWarningHelper.Warning($"Detected duplicate world ordinance id '{id}'.");
            }
        }
    }

    public static WorldOrdinance? GetWorldOrdinanceOrNull(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out WorldOrdinance? worldOrdinance))
        {
            return worldOrdinance;
        }

        return null;
    }

    public static WorldOrdinance GetWorldOrdinanceOrMissing(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out WorldOrdinance? worldOrdinance))
        {
            return worldOrdinance;
        }

        return MissingData;
    }

    /// <summary>
    /// Unlike the other two lookups, a null id is not accepted here, and a miss also logs a
    /// warning.
    /// </summary>
    public static bool TryGetWorldOrdinance(string id, [MaybeNullWhen(false)] out WorldOrdinance worldOrdinance)
    {
        if (!DataMap.TryGetValue(id, out worldOrdinance))
        {
            WarningHelper.Warning($"Couldn't find World Ordinance with ID: {id}");
            worldOrdinance = null;
            return false;
        }

        return true;
    }
}
