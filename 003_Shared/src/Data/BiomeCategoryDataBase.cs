/*
 * Stores biome categories by id and derives each Name from the id plus SuffixName during AddData.
 * A repeated id leaves the first entry in place and raises a server warning.
 * GetBiomeCategoryOrMissing falls back to MissingData, and GetBiomeCategoryOrNull falls back to
 * null; both do so for a null id as well as an unknown one.
 */
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using Shared.Text;

namespace Shared.Data;

public class BiomeCategoryData
{
    public required string Id;
    public StringId Name;
    public string IconId;
}

public static class BiomeCategoryDataBase
{
    public const string SuffixName = "*biome_category:name";
    
    public static readonly Dictionary<string, BiomeCategoryData> DataMap = [];
    /// <summary>
    /// Every failed lookup returns this same instance, so changing its fields changes every
    /// fallback result.
    /// </summary>
    public static readonly BiomeCategoryData MissingData = new()
    {
        Id = "error:id_not_found",
        Name = "Error",
        IconId = "bjorn",
    };

    public static void AddData(List<BiomeCategoryData> biomeCategories)
    {
        foreach (var biomeCategory in biomeCategories)
        {
            var id = biomeCategory.Id;
            
            // The string goes through StringId's conversion from string, so id "forest" gives the
            // key "forest*biome_category:name".
            biomeCategory.Name = biomeCategory.Id + SuffixName;
            
            if (!DataMap.TryAdd(id, biomeCategory))
            {
                ServerWarningHelper.Warning("Detected duplicate biome category id '" + id + "'.");
            }
        }
    }
    
    public static BiomeCategoryData GetBiomeCategoryOrMissing(string id)
    {
        if (id is not null && DataMap.TryGetValue(id, out var cat))
            return cat;
        return MissingData;
    }
    
    public static BiomeCategoryData GetBiomeCategoryOrNull(string id)
    {
        if (id is not null && DataMap.TryGetValue(id, out var cat))
            return cat;
        return null;
    }
}
