/*
 * Shows the reach of a construction that boosts citizen stats. It draws the radius as two circles
 * around middleWorldPos. It highlights every tile of each building that has citizen slots and
 * overlaps that circle. It writes the stat bonuses and building appeal into a tooltip. IsValid
 * accepts every location, so this functionality never blocks placement.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Calratec.Graphics.Fonts;
using DorleZa.Shared.Graphics;
using System.Collections.Generic;
using System.Text;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Models.Constructions;
using DorleZa.Shared.Helpers;
using ObteRa.Toolkit;
using Shared;
using Shared.Data;
using Shared.Models.Stats;
using Shared.Text;

namespace Calratec.PlayerMode.Construction
{
    public class SelectedConstructionCitizenStatsProximityFunctionality : ISelectedConstructionProximityFunctionality
    {
        private readonly float _radius;
        private readonly Dictionary<string, StatModificationData> _statBonuses;
        private readonly float _buildingAppeal;

        public SelectedConstructionCitizenStatsProximityFunctionality(float radius, Dictionary<string, StatModificationData> statBonuses, float buildingAppeal)
        {
            _radius = radius;
            _statBonuses = statBonuses;
            _buildingAppeal = buildingAppeal;
        }

        public bool IsValid(int tileWidth, int tileHeight, Vector2 selectedConstructionLocation, Vector2 middleWorldPos)
        {
            return true;
        }

        private static readonly int TileSizeHalf = 8;

        public void DrawInWorldUi(SpriteBatch batch, int tileWidth, int tileHeight, Vector2 selectedConstructionLocation, Vector2 middleWorldPos)
        {
            batch.DrawCircle(middleWorldPos, _radius, 60, Color.Beige, 1f);
            batch.DrawCircle(middleWorldPos, _radius + 1, 60, Color.DarkOrange, 1f);

            // Buildings without citizen slots are skipped before any geometry. For the rest, the
            // tile bounds become a centered world-space rectangle, with width and height
            // multiplied by TileSize, for the circle test.
            foreach (var building in GameState.Buildings.Values)
            {
                var buildingTileBounds = building.Model.TileBounds;
                if (building.Model.CitizenSlots.Count <= 0
                    || !CandideMathHelper.RectangleIntersectsCircle(
                        TileBoundsHelper.GetCenteredPositionFromTileBounds(buildingTileBounds),
                        buildingTileBounds.Width * SharedGlobals.TileSize,
                        buildingTileBounds.Height * SharedGlobals.TileSize,
                        middleWorldPos,
                        _radius))
                {
                    continue;
                }

                // Each tile of the building's footprint is highlighted at its tile coordinate
                // scaled by 16, in half-transparent white.
                for (var j = 0; j < buildingTileBounds.Width; j++)
                {
                    for (var k = 0; k < buildingTileBounds.Height; k++)
                    {
                        var normalState = 1;
                        ClientWorldTileHelper.TileHighlightSpriteSheet.Draw(batch,
                            (buildingTileBounds.Location.ToVector2()
                             + new Vector2(j, k))
                            * 16,
                            normalState,
                            new Color(Color.White, 0.5f));
                    }
                }
            }
        }

        public void GetTooltipString(StringBuilder sb)
        {
            // The tooltip text is bracketed by the $S and $r markers, which are written even when
            // there are no bonuses and no appeal.
            sb.Append("$S");
            if (_statBonuses != null && _statBonuses.Count > 0)
            {
                // Writes one line per bonus, each resolved through the stat database by its key
                // and ended with a newline.
                foreach (var statBonus in _statBonuses)
                {
                    StatDescriptionText.GetStatModificationText(EntityStatsDataBase.GetStatOrMissing(statBonus.Key),
                        statBonus.Value, sb);
                    sb.Append('\n');
                }
            }

            // Building appeal has no stat entry, so a description is built here and the appeal is
            // shown as a purely additive change. Zero or negative appeal is left out.
            if (_buildingAppeal > 0)
            {
                var statDescription = new StatDescription
                {
                    Icon = "building_appeal", Name = "Buildings_BuildingAppeal",
                    DefaultValue = 0, IsPercentage = false
                };
                StatDescriptionText.GetStatModificationText(
                    statDescription,
                    new StatModificationData { Additive = _buildingAppeal }, sb);
                sb.Append('\n');
            }

            sb.Append("$r");
        }
    }
}
