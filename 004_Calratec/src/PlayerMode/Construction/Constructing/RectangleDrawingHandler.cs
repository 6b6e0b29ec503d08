/*
 * Turns a primary-button drag into a grid of placements that fills the rectangle from the press
 * tile toward the cursor, stepping by the footprint size. Update runs every frame. A press records
 * the start corner, and every frame that is not a release recomputes the grid direction and counts
 * from the cursor. On release it places every grid cell, or one construction if the cursor is
 * still on the start tile. A secondary press cancels. DrawInWorldUi previews the grid from the
 * counts Update last stored. All state is static, so one rectangle at a time.
 */
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Shared.Models.Construction;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Shared.Models;
using System;

namespace Calratec.PlayerMode.Construction.Constructing;

public static class RectangleDrawingHandler
{
    private static bool _drawingRectangle;
    /// <summary>
    /// (-1, -1) marks that no start corner has been recorded.
    /// </summary>
    private static Point _rectangleTopLeftStart = new(-1, -1);
    /// <summary>
    /// Each axis has a sign (-1, 0 or 1) and a count of extra footprint steps from the start
    /// corner. They are set on frames that are not a release and read on release and by the
    /// preview.
    /// </summary>
    private static int _xSign;
    private static int _xAmount;
    private static int _ySign;
    private static int _yAmount;

    public static void Reset()
    {
        _rectangleTopLeftStart = new Point(-1, -1);
        _drawingRectangle = false;
    }
    
    public static void Update(PlacingConstruction placingConstruction, ObteRa.Models.Town.TownModel? town,
        ConstructingHandler handler)
    {
        var topLeftPos = handler.PlacingTopLeftTile;
        var biomeCategory = handler.PlacingBiomeCategory;
        if (handler.Secondary?.Pressed() == true)
        {
            _drawingRectangle = false;
            Reset();
            return;
        }

        if (handler.Primary.Pressed())
        {
            _rectangleTopLeftStart = topLeftPos;
            _drawingRectangle = true;
        }

        var conditionBounds = placingConstruction.PlacingConstructionData.SpaceInfo.GetMainArea.TileBounds;
        if (handler.Primary.Released())
        {
            if (!_drawingRectangle)
            {
                return;
            }

            _drawingRectangle = false;

            // A release on the start tile is a plain click that places once with the cursor's
            // biome category.
            if (_rectangleTopLeftStart == topLeftPos)
            {
                placingConstruction.Place(topLeftPos, town?.Id, biomeCategory);
                Reset();
                return;
            }

            // The loops are inclusive, so a count of 0 still gives one row or column at the start
            // corner.
            for (var i = 0; i <= _xAmount; i++)
            {
                for (var j = 0; j <= _yAmount; j++)
                {
                    var tilePos = _rectangleTopLeftStart +
                                  new Point(i * _xSign * conditionBounds.Width, j * _ySign * conditionBounds.Height);
                    // Each cell uses its own biome category, because the rectangle can span
                    // biomes.
                    placingConstruction.Place(tilePos, town?.Id, handler.GetBiomeCategory(conditionBounds, tilePos));
                }
            }

            Reset();
        }
        else
        {
            // This runs on every frame that is not a release, even when nothing is being drawn, so
            // the counts always follow the cursor.
            var tilePos = topLeftPos;
            _xSign = Math.Sign(tilePos.X - _rectangleTopLeftStart.X);
            // Integer division counts the whole footprints between start and cursor. For example,
            // with start x 10, cursor x 3 and width 2, the sign is -1 and the count is 3, giving
            // columns at x 10, 8, 6 and 4.
            _xAmount = Math.Abs(tilePos.X - _rectangleTopLeftStart.X) / conditionBounds.Width;
            _ySign = Math.Sign(tilePos.Y - _rectangleTopLeftStart.Y);
            _yAmount = Math.Abs(tilePos.Y - _rectangleTopLeftStart.Y) / conditionBounds.Height;
            // Each count is clamped to 24, so the grid is at most 25 by 25 cells.
            if (_xAmount > 24)
            {
                _xAmount = 24;
            }

            if (_yAmount > 24)
            {
                _yAmount = 24;
            }
        }
    }

    public static void DrawInWorldUi(SpriteBatch batch, PlacingConstruction placingConstruction,
        ConstructingHandler handler)
    {
        var topLeftPos = handler.PlacingTopLeftTile;
        var biomeCategory = handler.PlacingBiomeCategory;
        if (!_drawingRectangle)
        {
            SharedDrawingHandler.DrawInWorldUi(batch, placingConstruction, topLeftPos, biomeCategory);
            return;
        }

        if (_xAmount > 24)
        {
            return;
        }

        if (_yAmount > 24)
        {
            return;
        }

        var conditionBounds = placingConstruction.PlacingConstructionData.SpaceInfo.GetMainArea.TileBounds;
        // Walks the same cells the release would place and draws each one's preview with its own
        // biome category.
        for (var i = 0; i <= _xAmount; i++)
        {
            for (var j = 0; j <= _yAmount; j++)
            {
                var tilePos = _rectangleTopLeftStart +
                              new Point(i * _xSign * conditionBounds.Width, j * _ySign * conditionBounds.Height);
                SharedDrawingHandler.DrawInWorldUi(batch, placingConstruction, tilePos,
                    handler.GetBiomeCategory(conditionBounds, tilePos));
            }
        }
    }
}
