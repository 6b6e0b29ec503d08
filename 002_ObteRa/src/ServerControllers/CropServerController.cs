/*
 * Checks and carries out crop placement on the server's world tile grid, and keeps each crop in
 * step across three collections: the global crop map, the set of growing tiles and the crop map of
 * the owning chunk. CanSpawnCrop resolves the crop id and then runs SharedCanSpawnCrop against the
 * server's own tile and biome arrays. SharedCanSpawnCrop takes those arrays as arguments, so the
 * same rules can run on other arrays. SpawnCrop writes a new model into all three collections, and
 * RemoveCrop takes it out of all three and clears the tile's structure. AfterWorldGameStateLoaded
 * reattaches crop data after a load and rebuilds the growing set.
 */
using System.Diagnostics.CodeAnalysis;
using ObteRa.Data.DataModels;
using ObteRa.Database;
using ObteRa.Models;
using ObteRa.Saving;
using Shared.Data;
using Shared.Models;
using Microsoft.Xna.Framework;

namespace ObteRa.ServerControllers;

public static class CropServerController
{
    /// <summary>
    /// Outcome of a placement check; spawning goes ahead only on Ok, and any other value names the
    /// first rule that failed.
    /// </summary>
    public enum CanPlantCropResult
    {
        Ok,
        InvalidGround,
        InvalidBiome,
        HasCropAlready,
        BlockedByEntity
    }
    
    /// <summary>
    /// Returns true only when the id resolves and the shared check gives Ok; cropData can still be
    /// non-null on false when the id exists but the tile fails.
    /// </summary>
    public static bool CanSpawnCrop(Point tilePosition, string cropId, bool spawnAnywhere, [NotNullWhen(true)] out CropData? cropData)
    {
        cropData = CropDataBase.GetCropOrNull(cropId);
        if (cropData == null)
            return false;
        var result = SharedCanSpawnCrop(cropData, tilePosition, spawnAnywhere, ServerGameState.WorldTiles, ServerGameState.BiomeIds);
        return result == CanPlantCropResult.Ok;
    }

    /// <summary>
    /// For the client world to call without actually spawning
    /// </summary>
    public static CanPlantCropResult SharedCanSpawnCrop(CropData cropData, Point tilePosition, bool spawnAnywhere,
        WorldTile[,] worldTiles, string?[,] biomeIds)
    {
        // Bounds use the first array dimension as X and the second as Y; on a 100x80 grid the
        // point (100,5) fails because X must be below 100.
        var p = tilePosition;
        var w = worldTiles.GetLength(0);
        var h = worldTiles.GetLength(1);
        if (p.X < 0 || p.Y < 0 || p.X >= w || p.Y >= h)
            return CanPlantCropResult.InvalidGround;

        var tile = worldTiles[p.X, p.Y];
        // The crop test comes before the general structure test, so a tile that already holds a
        // crop reports HasCropAlready rather than InvalidGround.
        if (tile.Structure == WorldTile.StructureType.Crop)
            return CanPlantCropResult.HasCropAlready;
        if (tile.Structure != WorldTile.StructureType.None)
            return CanPlantCropResult.InvalidGround;

        // spawnAnywhere skips the ground and biome rules, but an out-of-bounds or occupied tile is
        // still refused.
        if (spawnAnywhere)
            return CanPlantCropResult.Ok;

        // Since structure is none
        if (cropData.CanPlantOnAnyKindOfDirt)
        {
            // The ground enum value is cast to an index into the ground table, and that ground
            // type must carry the any-dirt planting flag.
            if (!TileDataBase.Grounds[(int)tile.Ground].Flags.HasFlags(GroundTileFlags.CanPlantAnyDirtCrop))
                return CanPlantCropResult.InvalidGround;
        }
        else
        {
            // Crops without the any-dirt option accept only Dirt or Farmland.
            if (tile.Ground is not WorldTile.GroundType.Dirt and not WorldTile.GroundType.Farmland)
                return CanPlantCropResult.InvalidGround;
        }

        var allowedBiomes = cropData.AllowedBiomeCategories;
        // A null allowed-biome list means the crop has no biome restriction.
        if (allowedBiomes != null)
        {
            var biomeId = biomeIds[p.X, p.Y];
            if (biomeId == null) // Not generated biome data yet assume everything is ok for the moment
                return CanPlantCropResult.Ok;
            if (!BiomeDataBase.TryGetBiomeData(biomeId, out var biomeData))
                return CanPlantCropResult.InvalidBiome;

            // A biome in the "flat" category is accepted whatever the allowed list contains.
            if (biomeData.BiomeCategory == "flat")
                return CanPlantCropResult.Ok;

            if (!allowedBiomes.Contains(biomeData.BiomeCategory))
            {
                return CanPlantCropResult.InvalidBiome;
            }
        }

        return CanPlantCropResult.Ok;
    }

    /// <summary>
    /// wild is passed on as spawnAnywhere, so wild crops skip the ground and biome rules; a grown
    /// crop whose data spawns an entity on completion is refused with null.
    /// </summary>
    public static CropServerModel? SpawnCrop(Point tilePosition, string cropId, bool grown = false, bool wild = false, Vector2 pixelOffset = default)
    {
        if (!CanSpawnCrop(tilePosition, cropId, wild, out var cropData))
            return null;
        if (grown && cropData.SpawnEntityOnComplete)
            return null;

        var cropModel = new CropServerModel()
        {
            TilePosition = tilePosition,
            CropData = cropData,
            Stage = grown ? cropData.StageCount - 1 : 0,
            CropDataId = cropId,
            IsWild = wild,
            PixelOffset = pixelOffset,
        };
        ServerGameState.Crops[tilePosition] = cropModel;

        // Only crops that are not yet grown join the growing set.
        if (!grown)
        {
            ServerRunState.GrowingCrops.Add(tilePosition);
        }

        // The same model is also stored in its chunk, so chunk-level lookups can find the crop.
        var chunk = ServerRunState.ServerChunkedWorld.TileToChunkPosition(tilePosition);
        var worldChunk = ServerRunState.ServerChunkedWorld.GetWorldChunk(chunk);
        worldChunk.Crops[tilePosition] = cropModel;

        return cropModel;
    }

    /// <summary>
    /// Do NOT call this when destroying the crop because the environment moved on
    /// </summary>
    public static bool RemoveCrop(Point tilePosition)
    {
        // If the tile is not in the global crop map, nothing else is touched and the method
        // returns false.
        if (!ServerGameState.Crops.Remove(tilePosition, out _))
            return false;
        ServerRunState.GrowingCrops.Remove(tilePosition);
        var chunk = ServerRunState.ServerChunkedWorld.TileToChunkPosition(tilePosition);
        var worldChunk = ServerRunState.ServerChunkedWorld.GetWorldChunk(chunk);
        worldChunk.Crops.Remove(tilePosition);
        
        // A 1x1 rectangle at the tile clears that single tile's structure back to None.
        WorldTilesServerController.FillRectangle(new Rectangle(tilePosition, new Point(1,1)), structure: WorldTile.StructureType.None);
        return true;
    }

    public static void WaterCrop(CropServerModel crop)
    {
        crop.IsWatered = true;
    }

    public static void HarvestRegrowableCrop(CropServerModel crop)
    {
        crop.GrowthTimer = TimeSpan.Zero;
        // Harvesting drops the crop back to its second-to-last stage, so StageCount 4 gives stage
        // 2, then resets the timer and re-adds the tile to the growing set so it grows one stage
        // again.
        crop.Stage = crop.CropData.StageCount - 2;
        ServerRunState.GrowingCrops.Add(crop.TilePosition);
    }

    public static void FarmlandDried(CropServerModel crop)
    {
        crop.IsWatered = false;
    }

    public static void AfterWorldGameStateLoaded()
    {
        var growing = ServerRunState.GrowingCrops;
        foreach (var crop in ServerGameState.Crops.Values)
        {
            // Loaded crops carry only their data id, so each one is resolved again here.
            var cropData = CropDataBase.GetCropOrNull(crop.CropDataId);
            if (cropData == null)
            {
                // Crop data missing?
                DorleZa.Shared.Helpers.ServerWarningHelper.Warning($"Could not find crop data {crop.CropDataId} when loading world.");
                RemoveCrop(crop.TilePosition);
                continue;
            }
            crop.CropData = cropData;
            // Fully grown crops are left out of the growing set.
            if(!crop.FullyGrown)
                growing.Add(crop.TilePosition);

        }
    }
}
