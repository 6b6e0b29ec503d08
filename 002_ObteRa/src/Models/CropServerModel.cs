/*
 * Holds one crop's state on a tile: current stage, growth timer, wild and watered flags, pixel
 * offset, and its crop data with that data's id.
 */
using DorleZa.Shared.Serialization.Attributes;
using ObteRa.Data.DataModels;
using Microsoft.Xna.Framework;
using System;

namespace ObteRa.Models;

public class CropServerModel
{
    public Point TilePosition;
    /// <summary>
    /// Stages count from zero, so with StageCount 4 the crop is fully grown at Stage 3.
    /// </summary>
    public bool FullyGrown => Stage + 1 == CropData.StageCount;

    public int Stage;

    [Unmanaged]
    public required CropData CropData;

    public required string CropDataId;

    public TimeSpan GrowthTimer = TimeSpan.Zero;

    public bool IsWild = false;

    public bool IsWatered = false;

    public Vector2 PixelOffset = new Vector2(0f);
}
