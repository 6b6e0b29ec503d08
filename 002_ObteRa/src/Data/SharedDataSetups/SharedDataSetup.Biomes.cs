/*
 * Builds the full list of biome definitions, one per biome id, each pairing a category with a tile
 * generator and an entity generator. The Biome factory at the bottom fills in the rest: no second
 * pass and grass as base ground unless given, and a fresh empty EntitySizes collection for each
 * biome. The generator instances are read once into locals, so every entry that names the same
 * local shares that one object. Entries are returned in the order written.
 */
using ObteRa.Data.DataModels;
using ObteRa.World.Generation.Atlases;
using ObteRa.World.Generation.BiomeGenerators;
using Shared;
using Shared.Models;

namespace ObteRa.Data.SharedDataSetups;

public partial class SharedDataSetup
{
    /// <summary>
    /// A biome for each biome id, in its category, made by the generators of its kind: the plains',
    /// the forest's, the autumn forest's, the beach's, the desert's (with its second pass) and the
    /// volcanic entities (on the plains' tiles); a biome with none of its own by the plains'
    /// generators, as the default biome is.
    /// </summary>
    public static List<BiomeData> SetupBiomes()
    {
        // Generators are read once here so that entries reuse them. A biome with no generator of
        // its own, such as Swamp or Lake, is given the plains tile generator.
        IBiomeTileGenerator plains = PlainsBiomeTileGenerator.Instance, forest = ForestBiomeTileGenerator.Instance, desert = DesertBiomeTileGenerator.Instance;
        IBiomeEntityGenerator plainsEntities = PlainsBiomeEntityGenerator.Instance, volcanic = VolcanicBiomeEntityGenerator.Instance,
            desertEntities = DesertBiomeEntityGenerator.Instance;
        // Only Desert, DesertEdge and Beach override the grass base ground with sand, and only the
        // two desert entries get a second pass. Beach passes null explicitly to reach the ground
        // argument. The volcanic biomes combine plains tiles with volcanic entities.
        return
        [
            Biome(BiomeIds.Plains, BiomeCategories.Plains, plains, plainsEntities),
            Biome(BiomeIds.DryPlains, BiomeCategories.Plains, plains, plainsEntities),
            Biome(BiomeIds.Forest, BiomeCategories.Forest, forest, plainsEntities),
            Biome(BiomeIds.ForestLight, BiomeCategories.Forest, forest, plainsEntities),
            Biome(BiomeIds.ForestDeep, BiomeCategories.Forest, forest, plainsEntities),
            Biome(BiomeIds.ForestAutumn, BiomeCategories.Forest, AutumnForestBiomeTileGenerator.Instance, plainsEntities),
            Biome(BiomeIds.Desert, BiomeCategories.Desert, desert, desertEntities, DesertTileSecondPass.Instance, WorldTile.GroundType.Sand),
            Biome(BiomeIds.DesertEdge, BiomeCategories.Desert, desert, desertEntities, DesertTileSecondPass.Instance, WorldTile.GroundType.Sand),
            Biome(BiomeIds.Beach, BiomeCategories.Other, BeachBiomeTileGenerator.Instance, BeachBiomeEntityGenerator.Instance, null, WorldTile.GroundType.Sand),
            Biome(BiomeIds.Volcanic, BiomeCategories.Volcanic, plains, volcanic),
            Biome(BiomeIds.VolcanicEdge, BiomeCategories.Volcanic, plains, volcanic),
            Biome(BiomeIds.VolcanicCenter, BiomeCategories.Volcanic, plains, volcanic),
            Biome(BiomeIds.VolcanicTendril, BiomeCategories.Volcanic, plains, volcanic),
            Biome(BiomeIds.VolcanicTendrilDesert, BiomeCategories.Volcanic, plains, volcanic),
            Biome(BiomeIds.VolcanicTendrilVolcano, BiomeCategories.Volcanic, plains, volcanic),
            Biome(BiomeIds.Swamp, BiomeCategories.Swamp, plains, plainsEntities),
            Biome(BiomeIds.GhostTown, BiomeCategories.GhostLand, plains, plainsEntities),
            Biome(BiomeIds.GhostTownCenter, BiomeCategories.GhostLand, plains, plainsEntities),
            Biome(BiomeIds.Mountains, BiomeCategories.Other, plains, plainsEntities),
            Biome(BiomeIds.Lake, BiomeCategories.Other, plains, plainsEntities),
            Biome(BiomeIds.LakeSmall, BiomeCategories.Other, plains, plainsEntities),
            Biome(BiomeIds.LakeIsland, BiomeCategories.Other, plains, plainsEntities),
            Biome(BiomeIds.Ocean, BiomeCategories.Other, plains, plainsEntities),
            Biome(BiomeIds.River, BiomeCategories.Other, plains, plainsEntities),
            Biome(BiomeIds.Road, BiomeCategories.Other, plains, plainsEntities),
            Biome(BiomeIds.Test, BiomeCategories.Other, plains, plainsEntities),
            Biome(BiomeIds.Flat, BiomeCategories.FlatLand, plains, plainsEntities),
            Biome(BiomeIds.Interior, BiomeCategories.Interior, plains, plainsEntities),
        ];
    }

    /// <summary>
    /// Defaults apply whenever an entry omits them: secondPass stays null and baseGround is Grass.
    /// For example, Biome(BiomeIds.Plains, BiomeCategories.Plains, plains, plainsEntities) yields
    /// grass ground with no second pass.
    /// </summary>
    private static BiomeData Biome(string id, string category, IBiomeTileGenerator tiles, IBiomeEntityGenerator entities,
        IBiomeTileSecondPass? secondPass = null, WorldTile.GroundType baseGround = WorldTile.GroundType.Grass)
    {
        // EntitySizes is a new empty collection on each call, so no two biomes share one.
        return new BiomeData
        {
            Id = id, BiomeCategory = category, TileGenerator = tiles, EntityGenerator = entities, TileSecondPass = secondPass,
            BaseGround = baseGround, EntitySizes = [],
        };
    }
}
