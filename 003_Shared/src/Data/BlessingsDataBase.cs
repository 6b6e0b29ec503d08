/*
 * Registry of blessings by id, filled by AddBlessings. AddBlessings derives each Name as id plus
 * SuffixName, and on a duplicate id it keeps the first entry and warns. The three lookups differ
 * in how they report a miss: MissingData, null, or false with a warning.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DorleZa.Shared.Helpers;
using Shared.Aura.Args;
using Shared.Models.Gods;
using Shared.Text;

namespace Shared.Data;

public static class BlessingsDataBase
{
    public const string SuffixName = "*blessing:name";
    
    public static readonly Dictionary<string, Blessing> DataMap = [];

    /// <summary>
    /// GetAura on this fallback ignores its argument and yields the "error" aura id with null args.
    /// </summary>
    public static readonly Blessing MissingData = new()
    {
        Id = "error:id_not_found",
        Name = "Error",
        IconId = "bjorn",
        GetAura = _ => new ValueTuple<string, AbstractAuraArgs>("error", null),
    };

    public static void AddBlessings(List<Blessing> blessings)
    {
        foreach (var blessing in blessings)
        {
            var id = blessing.Id;
            
            blessing.Name = blessing.Id + SuffixName;
            
            if (!DataMap.TryAdd(id, blessing))
            {
                ServerWarningHelper.Warning("Detected duplicate blessing id '" + id + "'.");
            }
        }
    }
    
    public static Blessing GetBlessingOrMissing(string id)
    {
        if (id is not null && DataMap.TryGetValue(id, out var cat))
            return cat;
        return MissingData;
    }
    
    public static Blessing GetBlessingOrNull(string id)
    {
        if (id is not null && DataMap.TryGetValue(id, out var cat))
            return cat;
        return null;
    }

    /// <summary>
    /// Unlike the two lookups above, this one does not test for null first, and
    /// Dictionary.TryGetValue throws ArgumentNullException on a null key. Every miss also logs a
    /// warning.
    /// </summary>
    public static bool TryGetBlessing(string id, [MaybeNullWhen(false)] out Blessing blessing)
    {
        if (DataMap.TryGetValue(id, out blessing))
        {
            return true;
        }
        WarningHelper.Warning("Couldn't find Blessing with ID: " + id);
        blessing = null;
        return false;
    }
}
