using ObteRa.ServerManagers;
using ObteRa.ServerServices;

namespace ObteRa.ServerSystems;

/// <summary>
/// The crops grow as time goes by, a stage at a time: a stage takes its part of the crop's growth
/// time, the wet one while the crop is watered.
/// </summary>
public static class CropServerSystem
{
    public static void Update(TimeSpan elapsed)
    {
        foreach (Point tile in ServerRunState.GrowingCrops.ToList())
        {
            if (!ServerGameState.Crops.TryGetValue(tile, out var crop))
            {
                ServerRunState.GrowingCrops.Remove(tile);
                continue;
            }

            TimeSpan stageTime = (crop.IsWatered ? crop.CropData.WetGrowthTime : crop.CropData.DryGrowthTime) / Math.Max(1, crop.CropData.StageCount - 1);
            crop.GrowthTimer += elapsed;
            if (crop.GrowthTimer < stageTime)
            {
                continue;
            }

            crop.GrowthTimer = TimeSpan.Zero;
            crop.Stage++;
            CropServerService.SendUpdateCrop(crop, false);
            if (crop.FullyGrown)
            {
                CropServerManager.CropGrown(crop);
            }
        }
    }
}
