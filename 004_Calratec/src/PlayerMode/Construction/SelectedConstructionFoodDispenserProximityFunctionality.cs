/*
 * Previews a food dispenser's reach. It draws the radius around middleWorldPos and puts a food
 * icon above the construction being placed. It also puts an icon on each building whose tile
 * bounds intersect that radius. It never blocks placement and adds nothing to the tooltip.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Calratec.Database;
using Calratec.Graphics;
using Calratec.GameModels;
using DorleZa.Shared.Graphics;
using System.Text;
using Calratec.GameModels.Models.Constructions;
using DorleZa.Shared.Helpers;
using ObteRa.Toolkit;
using Shared.Helpers;
using Shared.Models.Construction;

namespace Calratec.PlayerMode.Construction
{
    public class SelectedConstructionFoodDispenserProximityFunctionality : ISelectedConstructionProximityFunctionality
    {
        private readonly FoodDispenser _foodDispenser;
        private static readonly int TileSizeHalf = 8;

        /// <summary>
        /// Looked up once per instance and reused on every draw.
        /// </summary>
        private Icon _foodIcon = IconDataBase.GetIconOrMissing("food").GetIcon();

        public SelectedConstructionFoodDispenserProximityFunctionality(FoodDispenser foodDispenser)
        {
            _foodDispenser = foodDispenser;
        }

        public bool IsValid(
            int tileWidth, int tileHeight, Vector2 selectedConstructionLocation,
            Vector2 middleWorldPos)
        {
            return true;
        }

        public void DrawInWorldUi(
            SpriteBatch batch, int tileWidth, int tileHeight, Vector2 selectedConstructionLocation,
            Vector2 middleWorldPos)
        {
            batch.DrawCircle(middleWorldPos, _foodDispenser.Radius, 60,
                Microsoft.Xna.Framework.Color.Beige, 1f);
            batch.DrawCircle(middleWorldPos, _foodDispenser.Radius + 1, 60,
                Microsoft.Xna.Framework.Color.DarkOrange, 1f);

            // The icon sits tileWidth * TileSizeHalf to the right of the construction's location
            // and TileSizeHalf above it.
            _foodIcon.DrawCentered(batch,
                selectedConstructionLocation +
                new Vector2(tileWidth * TileSizeHalf, -TileSizeHalf));

            foreach (var building in GameState.Buildings.Values)
            {
                // The building's centered position is converted to screen space before the icon is
                // drawn on it.
                var pos = TileBoundsHelper.GetCenteredPositionFromTileBounds(building.Model.TileBounds);
                
                if(!TileBoundsIntersectionHelper.Intersects(middleWorldPos, _foodDispenser.Radius,
                       building.Model.TileBounds))
                    continue;
                
                _foodIcon.DrawCentered(batch, pos.ToVector3Xy().ToScreenSpace());
            }
        }

        /// <summary>
        /// Left empty, so this functionality adds no tooltip text.
        /// </summary>
        public void GetTooltipString(StringBuilder sb)
        {
        }
    }
}
