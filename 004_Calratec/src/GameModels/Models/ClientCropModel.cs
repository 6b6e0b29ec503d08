/*
 * Holds the client-side state of one planted crop: its tile, growth stage, watering flag and the
 * animation for the current stage. Grow and SetStage both change Stage and then reload Animation
 * from DisplayData, which keeps the two in step.
 */
using System;
using Microsoft.Xna.Framework;
using ObteRa.Data.DataModels;
using Calratec.Data;
using DorleZa.Shared.Graphics;
using Shared;

namespace Calratec.GameModels.Models;

public class ClientCropModel
{
    public CropData Data;
    public CropDisplayData DisplayData;

    public Point TilePosition;
    public float Height3D;

    public TimeSpan GrowthTime;
    public int Stage = 0;
    public FrameAnimation Animation;
    
    public bool IsWatered = false;

    public bool Removed;

    public bool IsWild;

    /// <summary>
    /// Gives the ratio of dry to wet growth time. A dry time of 10 minutes and a wet time of 5
    /// gives 2.
    /// </summary>
    public float WateredTimeMultiplier => (float)(Data.DryGrowthTime / Data.WetGrowthTime);
    
    public bool IsGrown => Stage == Data.StageCount - 1;

    public Vector2 PixelOffset;
    
    public CropDisplayStage CurrentStage => DisplayData.Stages[Stage];
    
    /// <summary>
    /// Gives the centre of the tile in pixels plus PixelOffset. Tile (2,3) with a tile size of 16
    /// gives (40,56) before the offset is added.
    /// </summary>
    public Vector2 WorldPosition => (TilePosition.ToVector2() + new Vector2(0.5f, 0.5f)) * SharedGlobals.TileSize + PixelOffset;

    public void Grow()
    {
        // Only one stage's time is subtracted, so any surplus carries into the next stage.
        GrowthTime -= Data.StageGrowthTime;
        Stage++;
        Animation = CurrentStage.Animation;
        Animation.RandomTime(Globals.ParticleRandom);
    }

    public void Water()
    {
        IsWatered = true;
    }

    public void SetStage(int stage)
    {
        Stage = stage;
        Animation = CurrentStage.Animation;
        Animation.RandomTime(Globals.ParticleRandom);

        if (IsGrown)
        {
            IsWatered = false;
        }
    }
}
