/*
 * Checks whether a new construction is at an allowed distance from existing towns and from
 * construction sites of buildings that can start a town, and explains a failure in the tooltip.
 * IsValid measures each candidate's gap in tiles, stores a result code in _result and returns
 * whether placement is allowed. GetTooltipString turns that code into a red message, so it shows
 * the outcome of the most recent IsValid call. Nothing is drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Calratec.GameModels;
using DorleZa.Shared.Graphics;
using System;
using System.Text;
using Shared;
using Shared.Data;
using Shared.Models.Construction;
using Shared.Text;

namespace Calratec.PlayerMode.Construction
{
    public class SelectedConstructionTownDistanceFunctionality : ISelectedConstructionProximityFunctionality
    {
        private readonly float _minimumDistance;
        private readonly float _maximumDistance;
        /// <summary>
        /// 0 means the check passed. 1 and 3 mean too close to a town or to a town-starting site. 2
        /// and 4 mean too far from a town or from such a site.
        /// </summary>
        private int _result;

        public SelectedConstructionTownDistanceFunctionality(float minimumDistance, float maximumDistance)
        {
            _minimumDistance = minimumDistance;
            _maximumDistance = maximumDistance;
        }

        public bool IsValid(int tileWidth, int tileHeight, Vector2 selectedConstructionLocation, Vector2 middleWorldPos)
        {
            // middleWorldPos is converted to tiles so it can be compared with tile bounds.
            var location = middleWorldPos / SharedGlobals.TileSize;
            var withinReach = false;
            var tooFarResult = 0;
            // ReSharper disable once LoopCanBePartlyConvertedToQuery
            foreach (var town in GameState.Towns.Values)
            {
                var tileBounds = town.Model.TileBounds;
                var coreLocation = tileBounds.Center;

                // The gap is the larger axis distance from the rectangle's edge, and it is
                // negative when the point is inside the rectangle. For bounds (10, 10, 4, 4) the
                // center is (12, 12). A point at (20, 13) gives 8 - 2 = 6 across and 1 - 2 = -1
                // down, so the gap is 6.
                var xLocation = Math.Abs(coreLocation.X - location.X) - tileBounds.Width * 0.5f;
                var yLocation = Math.Abs(coreLocation.Y - location.Y) - tileBounds.Height * 0.5f;
                var maxLocation = Math.Max(xLocation, yLocation);
                // No town may be too close; the first town that is too close decides the result
                // and ends the check. Being too far only counts if no town or core is within reach.
                if (maxLocation < _minimumDistance)
                {
                    _result = 1;
                    return false;
                }

                if (maxLocation > _maximumDistance)
                {
                    // Only the first too-far code is kept. Because towns are checked first, a
                    // too-far town wins over a too-far site.
                    if (tooFarResult == 0)
                    {
                        tooFarResult = 2;
                    }
                }
                else
                {
                    withinReach = true;
                }
            }

            foreach (var constructionSite in GameState.ConstructionSites.Values)
            {
                var constructionModel = constructionSite.ConstructionModel;
                // Only sites that will spawn a building whose data allows starting a town are
                // counted. Other sites, and ids with no building data, are skipped.
                if (constructionModel.Type != ConstructionType.Building)
                {
                    continue;
                }

                var buildingData = BuildingDataBase.GetBuildingOrNull(constructionModel.SpawnedId);
                if (buildingData == null || !buildingData.CanStartTown)
                {
                    continue;
                }

                var tileBounds = constructionSite.TileBounds;
                var coreLocation = tileBounds.Center;

                var xLocation = Math.Abs(coreLocation.X - location.X) - tileBounds.Width * 0.5f;
                var yLocation = Math.Abs(coreLocation.Y - location.Y) - tileBounds.Height * 0.5f;
                var maxLocation = Math.Max(xLocation, yLocation);
                if (maxLocation < _minimumDistance)
                {
                    _result = 3;
                    return false;
                }

                if (maxLocation > _maximumDistance)
                {
                    if (tooFarResult == 0)
                    {
                        tooFarResult = 4;
                    }
                }
                else
                {
                    withinReach = true;
                }
            }

            // With no towns and no qualifying sites, nothing is too far or too close, so placement
            // is allowed.
            if (!withinReach && tooFarResult != 0)
            {
                _result = tooFarResult;
                return false;
            }

            _result = 0;
            return true;
        }

        public void DrawInWorldUi(SpriteBatch batch, int tileWidth, int tileHeight, Vector2 selectedConstructionLocation,
            Vector2 middleWorldPos)
        {
        }

        public void GetTooltipString(StringBuilder sb)
        {
            // Code 0, or any other value, writes nothing.
            switch (_result)
            {
                case 1:
                    sb.Append($"/c[#ff6666]{StringDefinitions.GetString("Constructions_TownTooClose")}/cd");
                    break;
                case 2:
                    sb.Append($"/c[#ff6666]{StringDefinitions.GetString("Constructions_TownTooFar")}/cd");
                    break;
                case 3:
                    sb.Append($"/c[#ff6666]{StringDefinitions.GetString("Constructions_TownTooCloseToCore")}/cd");
                    break;
                case 4:
                    sb.Append($"/c[#ff6666]{StringDefinitions.GetString("Constructions_TownTooFarFromCore")}/cd");
                    break;
            }
        }
    }
}
