/*
 * Maintains the client's crops in GameState.Crops, keyed by tile, together with the structure type
 * of that tile. Crops placed locally and crops received from the server both go through SetCrop,
 * which resolves crop and display data and silently drops the crop if either is missing. Later
 * calls grow, water or dry crops by tile and skip tiles that have no crop. RemoveCrop also resets
 * the tile's structure, while ForgetCrops only drops table entries.
 */
using Calratec.Data;
using Calratec.Database;
using Calratec.GameModels.Models;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using ObteRa.Data.DataModels;
using ObteRa.Database;
using ObteRa.MessageModels.Crops;
using ObteRa.ServerServices;
using Microsoft.Xna.Framework;
using static Shared.Models.WorldTile;
using System;
using System.Collections.Generic;
using Shared;
using Shared.Models;

namespace Calratec.GameModels.Controllers;

public static class CropController
{
    /// <summary>
    /// The seed sound plays only when plantedByPlayer is set. It is positioned at the tile scaled
    /// by TileSize, offset by 8 on every axis.
    /// </summary>
    public static void PlaceCrop(Point tilePosition, string cropId, int stage = 0, bool isWild = false, bool plantedByPlayer = true)
    {
        var crop = new ClientCropModel
        {
            TilePosition = tilePosition,
            Height3D = 0f, 
            IsWild = isWild,
        };
        SetCrop(cropId, stage, crop);
        if (plantedByPlayer)
        {
            SoundPlayer.Play3DEventOneShot("event:/environment/plant_seed", tilePosition.ToVector3Xy() * SharedGlobals.TileSize + new Vector3(8f), 1f, 1f);
        }
    }

    public static void ReceiveCrop(CropDataMessage msg)
    {
        var crop = new ClientCropModel
        {
            TilePosition = msg.TilePosition,
            Height3D = 0f,
            IsWild = msg.IsWild,
            IsWatered = msg.IsWatered,
            PixelOffset = msg.PixelOffset,
        };
        SetCrop(msg.CropId, msg.Stage, crop);
    }

    /// <summary>
    /// Data and DisplayData must be set before SetStage and Water run. Any crop already at the same
    /// tile is replaced.
    /// </summary>
    private static void SetCrop(string cropId, int stage, ClientCropModel crop)
    {
        var data = CropDataBase.GetCropOrNull(cropId);

        if (data is null)
            return;
        var displayData = CropDisplayDataBase.GetCropDisplayDataOrNull(data.DisplayId);
        if (displayData == null)
            return;

        crop.Data = data;
        crop.DisplayData = displayData;
        crop.SetStage(stage);
        // Only received crops can arrive watered, because PlaceCrop never sets IsWatered.
        if (crop.IsWatered)
            crop.Water();

        GameState.Crops[crop.TilePosition] = crop;
        GameState.WorldTiles[crop.TilePosition.X, crop.TilePosition.Y].Structure = StructureType.Crop;
    }

    public static void RemoveCrop(Point tilePosition)
    {
        GameState.Crops.Remove(tilePosition);

        WorldTileController.FillRectangle(new Rectangle(tilePosition, new Point(1, 1)),
            null,
            StructureType.None);
    }

    /// <summary>
    /// Unlike RemoveCrop, this leaves the tile structure alone. Rectangle.Contains excludes the
    /// right and bottom edges, so bounds (0,0,2,2) contain (1,1) but not (2,1).
    /// </summary>
    public static void ForgetCrops(Rectangle tileBounds)
    {
        foreach (var key in GameState.Crops.Keys)
        {
            if (!tileBounds.Contains(key))
                continue;
            GameState.Crops.Remove(key);
        }
    }

    public static void UpdateCrop(Point tilePosition, int stage)
    {
        if (!GameState.Crops.TryGetValue(tilePosition, out var crop))
            return;
        crop.SetStage(stage);
    }

    /// <summary>
    /// A full sync only empties the table; no crops are read from the response.
    /// </summary>
    public static void SyncFullGameState(GetFullGameStateResponse model)
    {
        CleanUp();
    }

    public static void CleanUp()
    {
        GameState.Crops.Clear();
    }

    public static void WaterCrops(List<Point> tilePositions)
    {
        foreach (var tilePosition in tilePositions)
        {
            if (!GameState.Crops.TryGetValue(tilePosition, out var crop))
                continue;
            crop.Water();
        }
    }

    public static void DryFarmland(List<Point> tilePositions)
    {
        foreach (var tilePosition in tilePositions)
        {
            if (!GameState.Crops.TryGetValue(tilePosition, out var crop))
                continue;
            // Drying only clears the flag. Nothing here calls a method on the crop.
            crop.IsWatered = false;
        }
    }
}
