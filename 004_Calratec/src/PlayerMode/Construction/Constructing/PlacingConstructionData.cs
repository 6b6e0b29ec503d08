/*
 * Keeps the parts of a construction model needed while the player places it and decides whether a
 * given top-left tile is an acceptable spot. HasConditionsMet runs its checks in order and returns
 * false at the first failure: the footprint areas are checked against the tile, then the biome
 * rules for buildings and tile placing, then every proximity condition. DrawInWorldUi hands the
 * same footprint size and world positions to each proximity condition, so each condition can draw
 * its own overlay.
 */
using System.Collections.Generic;
using Calratec.GameModels.Helpers;
using Calratec.Graphics;
using Calratec.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.Data;
using Shared.Models.Buildings;
using Shared.Models.Construction;

namespace Calratec.PlayerMode.Construction.Constructing;

public class PlacingConstructionData
{
    public readonly string ConstructionId;
    public readonly ConstructionType ConstructionType;
    public readonly List<ISelectedConstructionProximityFunctionality> ProximityFunctionalities;
    public readonly ConstructionSpaceInfo SpaceInfo;
    public readonly string SpawnedId;

    public PlacingConstructionData(ConstructionModel model,
        List<ISelectedConstructionProximityFunctionality> proximityFunctionalities)
    {
        ConstructionId = model.Id;
        ConstructionType = model.Type;
        ProximityFunctionalities = proximityFunctionalities;
        SpaceInfo = model.ConstructionSpaceInfo;
        SpawnedId = model.SpawnedId ?? string.Empty;
    }

    public bool HasConditionsMet(Point placingTopLeftTile, string? placingBiomeCategory)
    {
        foreach (var tileArea in SpaceInfo.Areas)
        {
            // Only an Invalid result rejects here. Any other result from the position check lets
            // the method go on.
            if (ConstructionHelper.IsValidConstructionPosition(tileArea, placingTopLeftTile) == ConstructionHelper.ConstructionValidEnum.Invalid)
            {
                return false;
            }
        }

        if (ConstructionType == ConstructionType.Building)
        {
            // Buildings need a known biome category, so null or "other" rejects.
            if (placingBiomeCategory is null or "other")
            {
                return false;
            }

            var buildingData = BuildingDataBase.GetBuildingOrNull(SpawnedId);
            if (buildingData is null)
            {
                return false;
            }

            // A building is rejected where its exterior map for this biome is an empty string. A
            // biome missing from the map, or no map at all, passes.
            if (buildingData.BiomeCategoryExteriorMaps?.TryGetValue(placingBiomeCategory, out var exteriorMap) ==
                    true
                    && exteriorMap == string.Empty)
            {
                return false;
            }
        }

        // Tile placing also rejects an unknown biome, but skips the building lookup.
        if (ConstructionType == ConstructionType.TilePlacing &&
            placingBiomeCategory is null or "other")
        {
            return false;
        }

        // Check proximity
        var area = SpaceInfo.GetMainArea;
        var conditionBounds = area.TileBounds;
        // Tile coordinates become world pixels, and the centre adds half the main area's size. For
        // example, tile (3,4) with a 2x2 area and a tile size of 16 gives worldPos (48,64) and
        // worldCenter (64,80).
        var worldPos = new Vector2(placingTopLeftTile.X, placingTopLeftTile.Y) * SharedGlobals.TileSize;
        var worldCenter = worldPos + (conditionBounds.Size.ToVector2() / 2f) * SharedGlobals.TileSize;
        foreach (var condition in ProximityFunctionalities)
        {
            if (!condition.IsValid(
                    conditionBounds.Width,
                    conditionBounds.Height,
                    worldPos,
                    worldCenter
                ))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Uses the same position maths as HasConditionsMet, so the overlays line up with the checks.
    /// </summary>
    public void DrawInWorldUi(SpriteBatch batch, Point placingTopLeftTile)
    {
        var area = SpaceInfo.GetMainArea;
        var conditionBounds = area.TileBounds;
        var worldPos = new Vector2(placingTopLeftTile.X, placingTopLeftTile.Y) * SharedGlobals.TileSize;
        var worldCenter = worldPos + (conditionBounds.Size.ToVector2() / 2f) * SharedGlobals.TileSize;
        foreach (var condition in ProximityFunctionalities)
        {
            condition.DrawInWorldUi(
                batch,
                conditionBounds.Width,
                conditionBounds.Height,
                worldPos,
                worldCenter
            );
        }
    }
}
