/*
 * Handles the draggable placement style. While the primary key is held, one placement is tried
 * each time the cursor enters a new tile. Releasing the key clears the remembered tile.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObteRa.Models.Town;

namespace Calratec.PlayerMode.Construction.Constructing
{
    public static class DraggableDrawingHandler
    {
        /// <summary>
        /// (-1, -1) marks that nothing has been placed during the current press.
        /// </summary>
        private static Point _lastPlacement = new Point(-1, -1);

        public static void Reset()
        {
            _lastPlacement = new Point(-1, -1);
        }

        public static void Update(PlacingConstruction placingConstruction, TownModel town, ConstructingHandler handler)
        {
            var placingTopLeftTile = handler.PlacingTopLeftTile;
            var placingBiomeCategory = handler.PlacingBiomeCategory;
            if (handler.Primary.Down() && _lastPlacement != placingTopLeftTile)
            {
                // Recorded before trying to place, so a failed attempt on this tile is not retried
                // until the cursor moves or the key is released.
                _lastPlacement = placingTopLeftTile;

                if (placingConstruction.Place(placingTopLeftTile, town?.Id, placingBiomeCategory))
                {
                    if (!handler.InfinitePlacing)
                    {
                        // Clearing the selection also resets this handler through ResetDrawing.
                        handler.SetSelectedConstruction(null);
                    }
                }
            }
            else if (handler.Primary.Up())
            {
                _lastPlacement.X = -1;
                _lastPlacement.Y = -1;
            }
        }

        public static void DrawInWorldUi(SpriteBatch batch, PlacingConstruction placingConstruction,
            ConstructingHandler handler)
        {
            var placingTopLeftTile = handler.PlacingTopLeftTile;
            var placingBiomeCategory = handler.PlacingBiomeCategory;
            SharedDrawingHandler.DrawInWorldUi(batch, placingConstruction, placingTopLeftTile, placingBiomeCategory);
        }
    }
}
