using DorleZa.Shared.Helpers;
using ObteRa.SimulationModels;
using ObteRa.Toolkit;

namespace ObteRa.ServerManagers;

public static class BuildingsServerManager
{
    /// <summary>
    /// The buildings whose whole footprint (in world units) meets the circle.
    /// </summary>
    public static IEnumerable<BuildingSimulationModel> GetBuildingsIntersectingCircleArea(Vector2 circlePos, float radius)
    {
        foreach (var building in ServerGameState.Buildings.Values)
        {
            Rectangle tileBounds = building.InstanceModel.TileBounds;
            if (CandideMathHelper.RectangleIntersectsCircle(TileBoundsHelper.GetCenteredPositionFromTileBounds(tileBounds),
                    tileBounds.Width * FarmGame.WORLD_TILE_SIZE, tileBounds.Height * FarmGame.WORLD_TILE_SIZE, circlePos, radius))
            {
                yield return building;
            }
        }
    }
}
