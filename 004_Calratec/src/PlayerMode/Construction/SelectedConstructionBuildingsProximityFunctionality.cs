/*
 * Checks that a building of a required type lies within a radius of the placement and belongs to
 * the town selected in ConstructionModeManager, and draws that requirement in the world. IsValid
 * collects buildings in the circle, keeps the nearest one that matches and stores it in
 * ClosestBuilding. DrawInWorldUi reads that field to draw either a line to the building or a hint
 * text, so what it shows is the result of the last IsValid call.
 */
using System;
using System.Text;
using Calratec.CalratecUI;
using Calratec.GameModels;
using Calratec.GameModels.Models.Constructions;
using Calratec.Graphics.Fonts;
using DorleZa.Shared.Graphics;
using ObteRa.Data.DataModels;
using ObteRa.Toolkit;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Models.Buildings;
using Shared.Text;
using ImGuiNET;
using Calratec.Graphics;
using Calratec.GameModels.Models;
using Calratec.Graphics.Effects;
using ObteRa.Database;
using Shared.Data;
using Shared.Data.Decorations;
using DorleZa.Shared.Helpers;
using FontStashSharp;

namespace Calratec.PlayerMode.Construction;

public class SelectedConstructionBuildingsProximityFunctionality : ISelectedConstructionProximityFunctionality
{
    private readonly BuildingProximityFunctionality _proximityFunctionality;
    /// <summary>
    /// Result of the last IsValid call; null when no matching building was found.
    /// </summary>
    public Building? ClosestBuilding;
    
    public SelectedConstructionBuildingsProximityFunctionality(BuildingProximityFunctionality proximityFunctionality)
    {
        _proximityFunctionality = proximityFunctionality;
    }

    public bool IsValid(int tileWidth, int tileHeight, Vector2 selectedConstructionLocation, Vector2 middleWorldPos)
    {
        // Candidates come from the circle query; filtering by type and town follows.
        var buildings = GameState.GetBuildingsIntersectingCircleArea(middleWorldPos, _proximityFunctionality.Radius);
        float? closestBuildingDistance = null;
        Building? closest = null;
        foreach (var building in buildings)
        {
            // The building's town id must equal the current town's id. When
            // ConstructionModeManager has no town nothing matches, because buildings with a null
            // town id are excluded.
            if (building.Model.BuildingTypeId == _proximityFunctionality.BuildingTypeId && building.Model.TownId != null && building.Model.TownId == ConstructionModeManager.Instance.Town?.Id)
            {
                var centerPos = TileBoundsHelper.GetCenteredPositionFromTileBounds(building.Model.TileBounds);
                // Squared distance orders buildings the same way as true distance, so no square
                // root is taken.
                var buildingDistance = (middleWorldPos - centerPos).LengthSquared();
                // The strict < keeps the first of several equally distant buildings.
                if (closestBuildingDistance != null && buildingDistance < closestBuildingDistance)
                {
                    closestBuildingDistance = buildingDistance;
                    closest = building;
                }
                else if (closestBuildingDistance == null)
                {
                    closestBuildingDistance = buildingDistance;
                    closest = building;
                }
            }
        }

        ClosestBuilding = closest;
        return ClosestBuilding != null;
    }

    public void DrawInWorldUi(SpriteBatch batch, int tileWidth, int tileHeight, Vector2 selectedConstructionLocation,
        Vector2 middleWorldPos)
    {
        var globalScale = FontManager.TextScale;
        var textFont = FontManager.Oculi.RenderFont;
        // Scaling text by 1 / TextScale cancels the global text scale, so the hint keeps a fixed
        // world size.
        var textMultiplier = 1 / globalScale;
        batch.DrawCircle(middleWorldPos, _proximityFunctionality.Radius, 60, Color.Beige, 1);
        // Two rings one unit apart form a two-tone outline of the required radius.
        batch.DrawCircle(middleWorldPos, _proximityFunctionality.Radius+1, 60, Color.DarkOrange, 1);
        if (ClosestBuilding == null)
        {
            var buildingType = BuildingTypeDataBase.GetBuildingTypeOrMissing(_proximityFunctionality.BuildingTypeId);
            var text = StringDefinitions.GetFormatString("Buildings_Proximity_Building", buildingType.Name.GetTranslation());
            var size = new Vector2((float)Math.Ceiling(textFont.MeasureString(text + 1, null).X * textMultiplier), (float)Math.Ceiling(textFont.MeasureString(text + 1, null).Y * textMultiplier));
            // Centers the hint horizontally and puts its bottom 20 units above the placement
            // center.
            textFont.DrawText(batch, text, middleWorldPos - new Vector2(size.X / 2, size.Y + 20), Color.White, 0, Vector2.Zero, new Vector2(textMultiplier));
            return;
        }
        // Links the nearest matching building's center to the placement center.
        batch.DrawLine(TileBoundsHelper.GetCenteredPositionFromTileBounds(ClosestBuilding.Model.TileBounds), middleWorldPos, Color.Black, 2f);
    }

    public void GetTooltipString(StringBuilder sb)
    {
        
    }
}
