/*
 * Places one construction per primary press at the cursor tile and previews it there. There is no
 * drag state, so Reset does nothing.
 */
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.PlayerMode.Construction.Constructing;

public static class SingleDrawingHandler
{
    public static void Reset()
    {
    }

    public static void Update(PlacingConstruction placingConstruction, ObteRa.Models.Town.TownModel? town,
        ConstructingHandler handler)
    {
        var topLeftPos = handler.PlacingTopLeftTile;
        var biomeCategory = handler.PlacingBiomeCategory;
        if (handler.Primary.Pressed())
        {
            var placingSucceeded = placingConstruction.Place(topLeftPos, town?.Id, biomeCategory);
            // A successful placement clears the selection unless infinite placing is on. A failed
            // one keeps the selection, so the player can try again.
            if (placingSucceeded && !handler.InfinitePlacing)
            {
                handler.SetSelectedConstruction(null);
            }
        }
    }

    public static void DrawInWorldUi(SpriteBatch batch, PlacingConstruction placingConstruction,
        ConstructingHandler handler)
    {
        var topLeftPos = handler.PlacingTopLeftTile;
        var biomeCategory = handler.PlacingBiomeCategory;
        SharedDrawingHandler.DrawInWorldUi(batch, placingConstruction, topLeftPos, biomeCategory);
    }
}
