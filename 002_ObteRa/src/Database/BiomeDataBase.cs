/*
 * Static registry of biome definitions keyed by id. Biomes are added in batches; a duplicate id is
 * warned about and dropped, and the total is capped at 255. For a null or unknown id, the lookups
 * offer three behaviours: a Try method that returns false, a fallback to a built-in error biome,
 * or a call to the exception helper.
 */
using System.Diagnostics.CodeAnalysis;
using DorleZa.Shared.Helpers;
using ObteRa.Data.DataModels;
using ObteRa.World.Generation.BiomeGenerators;
using Microsoft.Xna.Framework;
using Shared.Models;

namespace ObteRa.Database;

public static class BiomeDataBase
{
    public static readonly Dictionary<string, BiomeData> Data = new();

    /// <summary>
    /// Fallback for GetBiomeDataOrDefault: purple, plains generators, dirt ground and no entity
    /// sizes.
    /// </summary>
    private static readonly BiomeData DefaultBiomeData = new()
    {
        Id = "biome:error",
        BiomeCategory = "other",
        Color = Color.Purple,

        EntityGenerator = PlainsBiomeEntityGenerator.Instance,
        TileGenerator = PlainsBiomeTileGenerator.Instance,

        EntitySizes = [],
        BaseGround = WorldTile.GroundType.Dirt
    };

    public static void AddBiomeData(IEnumerable<BiomeData> biomes)
    {
        foreach (var biome in biomes)
        {
            // TryAdd keeps the first biome registered under an id; later ones are only reported.
            if (!Data.TryAdd(biome.Id, biome))
            {
                ServerWarningHelper.Warning($"Biome id {biome.Id} was added to database several times.");
            }
        }

        // Checked after the whole batch is added, so a batch that raises the count from 250 to 256
        // throws with all its biomes already in Data.
        if (Data.Count > 255)
        {
            throw new Exception("Too many biomes! Limited to 255 for save file structure.");
        }
    }

    public static bool TryGetBiomeData(string? id, [MaybeNullWhen(false)] out BiomeData biomeData)
    {
        if (id == null)
        {
            biomeData = null;
            return false;
        }

        return Data.TryGetValue(id, out biomeData);
    }

    public static BiomeData GetBiomeDataOrDefault(string? id)
    {
        if (id == null)
        {
            return DefaultBiomeData;
        }

        return Data.TryGetValue(id, out var biomeData) ? biomeData : DefaultBiomeData;
    }

    /// <summary>
    /// Returns the biome for a known id; a null or unknown id goes to the exception helper with the
    /// id in the message.
    /// </summary>
    public static BiomeData GetBiomeDataOrError(string? id)
    {
        if (id != null && Data.TryGetValue(id, out var biomeData))
        {
            return biomeData;
        }

        ExceptionHelper.ThrowInvalidOperationException("Could not find biome data for id '" + id + "'");
        return null!;
    }
}
