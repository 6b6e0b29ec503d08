/*
 * Holds the static definition of one biome: its id and category, optional day and night ambience
 * and music keys, map colour and sprite folder. It also names the generators that place tiles and
 * entities, an optional tile second pass and the base ground type.
 */
using ObteRa.World.Generation.BiomeGenerators;
using Microsoft.Xna.Framework;
using Shared.Models;

namespace ObteRa.Data.DataModels;

public class BiomeData
{
    // Main Details
    public required string Id;
    public required string BiomeCategory;
    public string? DayAmbienceEventId;
    public string? NightAmbienceEventId;
    public string? DayMusicGroup;
    public string? NightMusicGroup;

    // Generation and rendering
    public Color Color;
    public string SpriteSheetFolderLocation = string.Empty;

    public required IBiomeEntityGenerator EntityGenerator;
    public required IBiomeTileGenerator TileGenerator;
    /// <summary>
    /// Optional; null means no second tile pass is configured for this biome.
    /// </summary>
    public IBiomeTileSecondPass? TileSecondPass;
    public WorldTile.GroundType BaseGround;

    // Other
    public required float[] EntitySizes;
}
