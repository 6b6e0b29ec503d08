/*
 * Turns a primary-button press, drag and release into a row of construction placements along the
 * line from the press tile to the cursor tile. Update must run every frame. A press records the
 * start, each later frame while drawing rebuilds the shared site list, and the release places
 * every site, or just one if the cursor is still on the start tile. A secondary press cancels.
 * DrawInWorldUi previews the same site list, or the cursor tile alone when no line is in progress.
 * All state is static, so only one line can be drawn at a time.
 */
using System;
using System.Collections.Generic;
using Calratec.GameModels.Helpers;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.PlayerMode.Construction.Constructing;

public static class LineDrawingHandler
{
    private static bool _drawingLine;

    /// <summary>
    /// (-1, -1) marks that no line start has been recorded.
    /// </summary>
    private static Point _lineTopLeftStart = new(-1, -1);
    /// <summary>
    /// Rebuilt on each frame while drawing and read by both the release placement and the preview.
    /// Reset does not empty it.
    /// </summary>
    private static readonly List<Point> ConstructionSites = [];

    public static void Reset()
    {
        _drawingLine = false;
        _lineTopLeftStart = new Point(-1, -1);
    }

    public static void Update(PlacingConstruction placingConstruction, ObteRa.Models.Town.TownModel? town,
        ConstructingHandler handler)
    {
        var topLeftPos = handler.PlacingTopLeftTile;
        var biomeCategory = handler.PlacingBiomeCategory;
        if (handler.Secondary?.Pressed() == true)
        {
            _drawingLine = false;
            Reset();
            return;
        }

        if (handler.Primary.Pressed())
        {
            _lineTopLeftStart = topLeftPos;
            _drawingLine = true;
        }

        var tileBounds = placingConstruction.PlacingConstructionData.SpaceInfo.GetMainArea.TileBounds;
        if (handler.Primary.Released())
        {
            if (!_drawingLine)
            {
                return;
            }

            _drawingLine = false;

            // A release on the start tile counts as a plain click. It places once with the
            // cursor's biome category and ignores the site list.
            if (_lineTopLeftStart == topLeftPos)
            {
                placingConstruction.Place(topLeftPos, town?.Id, biomeCategory);
                Reset();
                return;
            }

            foreach (var site in ConstructionSites)
            {
                // Each site looks up its own biome category over the main area, because a line can
                // cross biomes.
                placingConstruction.Place(site, town?.Id, handler.GetBiomeCategory(tileBounds, site));
            }

            Reset();
        }
        else if (_drawingLine)
        {
            ConstructionSites.Clear();
            var difference = handler.PlacingTopLeftTile - _lineTopLeftStart;
            // Far-off sentinel, so the first sampled tile passes the spacing check in AddSite
            // unless the footprint is 990 tiles wide.
            var lastPos = new Point(-990, -990);
            var origin = _lineTopLeftStart.ToVector2();
            var direction = difference.ToVector2().NormalizeReturnSafe();
            var length = difference.ToVector2().Length();
            // AddSite stops adding once the list holds more than this, and the loop breaks at the
            // same point, so a line has at most 33 sites.
            var maxSites = 32;
            // Samples one point per tile of length, adding half a tile before converting to a
            // Point. For example, with start (0,0), cursor (5,0) and a footprint 2 wide, samples 0
            // to 5 keep sites at x 0, 2 and 4.
            for (var i = 0; i <= length; i++)
            {
                AddSite((origin + (i * direction) + new Vector2(0.5f, 0.5f)).ToPoint(), ref lastPos, ref tileBounds,
                    ref maxSites);
                if (ConstructionSites.Count > maxSites)
                {
                    break;
                }
            }

            // Also offers the cursor tile itself, so the line's end gets a site when it is a full
            // footprint beyond the last sampled one.
            AddSite(topLeftPos, ref lastPos, ref tileBounds, ref maxSites);
        }
    }

    public static void DrawInWorldUi(SpriteBatch batch, PlacingConstruction placingConstruction,
        ConstructingHandler handler)
    {
        var topLeftPos = handler.PlacingTopLeftTile;
        var biomeCategory = handler.PlacingBiomeCategory;
        if (!_drawingLine)
        {
            SharedDrawingHandler.DrawInWorldUi(batch, placingConstruction, topLeftPos, biomeCategory);
            return;
        }

        var area = placingConstruction.PlacingConstructionData.SpaceInfo.GetMainArea;
        foreach (var site in ConstructionSites)
        {
            SharedDrawingHandler.DrawInWorldUi(batch, placingConstruction, site,
                handler.GetBiomeCategory(area.TileBounds, site));
        }
    }

    /// <summary>
    /// Adds currentPos only when it is at least a full footprint width or height, on either axis,
    /// from the last added site. Both are measured relative to the line start, and lastPos keeps
    /// the last added site in those relative terms.
    /// </summary>
    private static void AddSite(in Point currentPos, ref Point lastPos, ref Rectangle tileBounds,
        ref int maxSites)
    {
        if (ConstructionSites.Count > maxSites)
        {
            return;
        }

        var diffX = (currentPos.X - _lineTopLeftStart.X) - lastPos.X;
        var diffY = (currentPos.Y - _lineTopLeftStart.Y) - lastPos.Y;
        if (Math.Abs(diffX) >= tileBounds.Width || Math.Abs(diffY) >= tileBounds.Height)
        {
            lastPos = currentPos - _lineTopLeftStart;
            ConstructionSites.Add(currentPos);
        }
    }
}
