/*
 * Picks sprite frames for decorations based on the biome under them. GetCorrectBiomeSpritesheet
 * finds the tile and biome at the entity's position, loads the sheet with the same file name from
 * that biome's folder, falls back to the plains folder, and assigns a found sheet to the entity.
 * The two frame methods call it first and then derive a frame from the tile's ground type and a
 * value from TileRandom, which is computed from the tile coordinates alone.
 */
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Shared.Entity;
using Shared.Helpers;
using Microsoft.Xna.Framework;
using System.IO;
using DorleZa.Shared;
using Shared.Models;
using ObteRa.Data.DataModels;
using ObteRa.Database;

namespace Calratec.Graphics.VisualDebug;

public static class BiomeSpriteVariationHelper
{
    /// <summary>
    /// Used when there is no biome data, and as the fallback folder when a biome lacks the sheet.
    /// </summary>
    public static string DefaultBiomePath = "media/sprites/biomes/plains";

    public static int GetFrameFromBiomeVariation(EntityWrapper entity, bool searchAllFolders = false)
    {
        var biomeSpritesheet = GetCorrectBiomeSpritesheet(entity, out var mapTile, out var tileX, out var tileY, out var biomeId, out var biomeData, out var folderPath, searchAllFolders);

        if (biomeSpritesheet is null)
        {
            return 0;
        }

        var columnCount = biomeSpritesheet.ColumnCount;
        var rowCount = biomeSpritesheet.RowCount;

        // Tall-ground tiles use the last column, except in the two forest biomes.
        if (mapTile.HasValue && mapTile.Value.Ground == WorldTile.GroundType.BiomeTall && biomeId != "biome:forest" && biomeId != "biome:forest_autumn")
        {
            return columnCount - 1;
        }
        
        if (columnCount > 0)
        {
            var randomValue = TileRandom.RandomFloat((uint) tileX, (uint) tileY);
            // Picks from every cell of the sheet: with 4 columns, 2 rows and a random value of
            // 0.6, frame is (int)(0.6 * 8) = 4, the first cell of the second row.
            var frame = (int)(randomValue * columnCount * rowCount);
            
            return frame;
        }

        return 0;
    }
    
    public static int GetFrameFromBiomeVariationWithDetailRows(EntityWrapper entity, int defaultRow, int detailRow, int tallDetailRow, bool searchAllFolders = false, bool randomFrame = true)
    {
        var biomeSpritesheet = GetCorrectBiomeSpritesheet(entity, out var worldTile, out var tileX, out var tileY, out var biomeId, out var biomeData, out var folderPath, searchAllFolders);

        if (biomeSpritesheet is null)
        {
            return 0;
        }

        var columnCount = biomeSpritesheet.ColumnCount;

        // The row stays 0 when there is no tile or the biome is not listed below, not defaultRow.
        var biomeRow = 0;
        if (worldTile.HasValue)
        {
            switch (biomeId)
            {
                // Dry plains only vary on keystone ground, which gets the tall-detail row.
                case "biome:plains_dry":
                    if (worldTile.Value.Ground == WorldTile.GroundType.Keystone)
                    {
                        biomeRow = tallDetailRow;
                    }
                    else
                    {
                        biomeRow = defaultRow;
                    }

                    break;
                case "biome:plains":
                case "biome:forest":
                    biomeRow = worldTile.Value.Ground switch
                    {
                        WorldTile.GroundType.Biome => detailRow,
                        WorldTile.GroundType.BiomeTall => tallDetailRow,
                        _ => defaultRow,
                    };
                    break;
                case "biome:desert":
                    // In desert only keystone ground gets the detail row; every other ground type
                    // uses defaultRow.
                    biomeRow = worldTile.Value.Ground switch
                    {
                        WorldTile.GroundType.Dirt => defaultRow,
                        WorldTile.GroundType.SpawnTile => defaultRow,
                        WorldTile.GroundType.Keystone => detailRow,
                        _ => defaultRow,
                    };
                    break;
            }
        }
        
        if (randomFrame)
        {
            if (worldTile.HasValue && columnCount <= 0)
            {
                return 0;
            }

            // Example: 4 columns, biomeRow 2 and random 0.6 give 8 + 2 = frame 10.
            return columnCount * biomeRow + (int)(TileRandom.RandomFloat(tileX, tileY) * columnCount);
        }
        // Without randomness the entity's current frame is the column within the chosen row, e.g.
        // frame 1 with 4 columns and row 2 gives 9.
        return entity.Frame + columnCount * biomeRow;
    }

    /// <summary>
    /// Every out value is assigned before any return, including the early null return when the
    /// entity has no sheet.
    /// </summary>
    public static SpriteSheet GetCorrectBiomeSpritesheet(EntityWrapper entity, out WorldTile? worldTile, out int tileX, out int tileY, out string biomeId, out BiomeData biomeData, out string? folderPath, bool searchAllFolders = false)
    {
        (tileX, tileY) = WorldTileHelper.GetTilePosition(entity.PositionX, entity.PositionY);
        worldTile = ClientWorldTileHelper.GetWorldTile(tileX, tileY);

        biomeId = null;
        if (worldTile.HasValue)
        {
            var blocksWidth = GameState.BiomeIds.GetLength(0);
            var blocksHeight = GameState.BiomeIds.GetLength(1);

            // Tiles outside the biome grid leave biomeId null.
            if (tileX >= blocksWidth || tileX < 0 || tileY >= blocksHeight || tileY < 0)
            {
                biomeId = null;
            }
            else
            {
                biomeId = GameState.BiomeIds[tileX, tileY];
            }
        }
        
        BiomeDataBase.TryGetBiomeData(biomeId, out biomeData);

        folderPath = null;
        if (entity.SpriteSheet is null)
        {
            return null;
        }
        var fileName = Path.GetFileNameWithoutExtension(entity.SpriteSheet.Texture.Name);
        var spriteWidth = entity.SpriteSheet.SpriteWidth;
        var spriteHeight = entity.SpriteSheet.SpriteHeight;

        // Biome data supplies the folder; without it the plains folder is used.
        folderPath = biomeData is not null ? biomeData.SpriteSheetFolderLocation : DefaultBiomePath;
        var spritesheet = DorleZa.Shared.Content.SpriteSheet(folderPath + "/" + fileName, spriteWidth, spriteHeight);

        // A sheet whose texture is the content default texture counts as not found.
        if (spritesheet.Texture == DorleZa.Shared.Content.DefaultTexture)
        {
            // fall back to the plains biome sheet because many of the other biomes don't have large sheet sizes
            spritesheet = DorleZa.Shared.Content.SpriteSheet(DefaultBiomePath + "/" + fileName, spriteWidth, spriteHeight);
            if (spritesheet.Texture != DorleZa.Shared.Content.DefaultTexture)
            {
                // When neither folder has the file the entity keeps its old sheet, but the
                // default-texture sheet is still returned and callers read its column and row
                // counts.
                entity.SpriteSheet = spritesheet;
            }
        }
        else
        {
            entity.SpriteSheet = spritesheet;
        }

        return spritesheet;
    }
}
