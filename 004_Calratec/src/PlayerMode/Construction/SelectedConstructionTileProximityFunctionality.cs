/*
 * Previews a construction that depends on nearby tiles of one or two ground types. DrawInWorldUi
 * works out the construction's start tile and plot from its location and size, then shades the
 * searched area. It collects the matching tiles through CheckForTiles, highlights them and draws
 * their count above middleWorldPos. The count stays in _count for the instance tooltip, so the
 * tooltip shows the result of the last draw. The static CheckForTiles, GetCount and
 * GetTooltipString let other code count and describe the same tiles for a given top-left tile
 * without drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Calratec.Graphics.Fonts;
using Calratec.GameModels;
using DorleZa.Shared.Graphics;
using System;
using System.Collections.Generic;
using System.Text;
using Calratec.World;
using Shared;
using Shared.Models.Buildings;
using Shared.Models.Construction;
using Shared.Text;

namespace Calratec.PlayerMode.Construction
{
    public class SelectedConstructionTileProximityFunctionality : ISelectedConstructionProximityFunctionality
    {
        private readonly TileProximityFunctionality _tileProximityFunctionality;

        public static readonly SpriteSheet TileHighlightSpriteSheet =
            DorleZa.Shared.Content.SpriteSheet("media/interface/tile_highlights", 16, 16);

        /// <summary>
        /// Reused between draws; CheckForTiles clears it before each fill.
        /// </summary>
        private readonly List<Point> _tiles = new List<Point>();
        private Point _startTile;
        private Rectangle _buildingPlot;

        private int _count;

        public SelectedConstructionTileProximityFunctionality(TileProximityFunctionality tileProximityFunctionality)
        {
            _tileProximityFunctionality = tileProximityFunctionality;
        }

        public bool IsValid(int tileWidth, int tileHeight, Vector2 selectedConstructionLocation, Vector2 middleWorldPos)
        {
            return true;
        }

        public void DrawInWorldUi(SpriteBatch batch, int tileWidth, int tileHeight, Vector2 selectedConstructionLocation,
            Vector2 middleWorldPos)
        {
            // The location is in world units. Dividing by TileSize and converting to a Point gives
            // the plot's top-left tile, and the plot's size comes from tileWidth and tileHeight.
            _startTile = (selectedConstructionLocation / SharedGlobals.TileSize).ToPoint();
            _buildingPlot.Width = tileWidth;
            _buildingPlot.Height = tileHeight;
            _buildingPlot.X = _startTile.X;
            _buildingPlot.Y = _startTile.Y;

            // The shaded rectangle is the search area: TileBounds offset from the construction
            // location and scaled to world units.
            PrimitiveRenderer.DrawRect(
                batch,
                selectedConstructionLocation + _tileProximityFunctionality.TileBounds.Location.ToVector2() * SharedGlobals.TileSize,
                _tileProximityFunctionality.TileBounds.Width * SharedGlobals.TileSize,
                _tileProximityFunctionality.TileBounds.Height *  SharedGlobals.TileSize,
                new Color(Color.White, 0.3f));

            CheckForTiles(_tiles,
                _tileProximityFunctionality,
                _startTile,
                _buildingPlot);

            _count = 0;
            foreach (var tile in _tiles)
            {
                _count++;
                var normalState = 2;
                var color = new Color(Color.White, 0.4f);

                TileHighlightSpriteSheet.Draw(batch, tile.ToVector2() * SharedGlobals.TileSize, normalState, color);
            }

            var textScale = FontManager.TextScale;
            // The measured text size is divided by TextScale and rounded up. It centers the count
            // horizontally and lifts it by its own height plus 20 above middleWorldPos.
            var scale = (float)Math.Ceiling(
                FontManager.Oculi.RenderFont.MeasureString(_count.ToString() + 1).X * (1f / textScale));
            var scaleY = (float)Math.Ceiling(
                FontManager.Oculi.RenderFont.MeasureString(_count.ToString() + 1).Y * (1f / textScale));

            FontManager.Oculi.RenderFont.DrawText(batch, _count.ToString(),
                middleWorldPos - new Vector2((scale / 2), scaleY + 20), Color.White, 0f,
                scale: new Vector2(1 / textScale));
        }

        public void GetTooltipString(StringBuilder sb)
        {
            GetTooltipString(sb,
                _tileProximityFunctionality, _count);
        }

        /// <summary>
        /// TileBounds is relative to startTile. The area is clamped to the world, then scanned with
        /// end exclusive. Tiles inside the building plot are skipped, and a tile is kept when its
        /// ground matches TileTypeId or, if set, TileTypeId2. With startTile (10, 10) and
        /// TileBounds (-2, -2, 5, 5), start is (8, 8) and end is (13, 13), so columns and rows 8 to
        /// 12 are checked.
        /// </summary>
        public static void CheckForTiles(List<Point> tileList, TileProximityFunctionality tileProximityFunctionality,  Point startTile,
            Rectangle buildingPlot)
        {
            // Cleared first, so the list holds only this call's matches.
            tileList.Clear();
            var world = ExteriorWorldHandler.World;
            var start = startTile + tileProximityFunctionality.TileBounds.Location;
            var end = start + tileProximityFunctionality.TileBounds.Size;
            if (start.X < 0)
            {
                start.X = 0;
            }

            if (end.X >= world.WorldSize.X)
            {
                end.X = world.WorldSize.X - 1;
            }

            if (start.Y < 0)
            {
                start.Y = 0;
            }

            if (end.Y >= world.WorldSize.Y)
            {
                end.Y = world.WorldSize.Y - 1;
            }

            for (var y = start.Y; y < end.Y; y++)
            {
                for (var x = start.X; x < end.X; x++)
                {
                    if (buildingPlot.Contains(x, y))
                    {
                        continue;
                    }

                    var tileType = GameState.WorldTiles[x, y].Ground;
                    if (tileType != tileProximityFunctionality.TileTypeId)
                    {
                        // A tile that misses the first type is kept only when TileTypeId2 has a
                        // value equal to its ground.
                        if (tileProximityFunctionality.TileTypeId2 is not { } typeId2 || tileType != typeId2)
                        {
                            continue;
                        }
                    }

                    tileList.Add(new Point(x, y));
                }
            }
        }

        /// <summary>
        /// Counts the same tiles as a draw would, but the plot size comes from the construction's
        /// main area rather than being passed in.
        /// </summary>
        public static int GetCount(TileProximityFunctionality tileProximityFunctionality,
            Point topLeftTileBounds,
            ConstructionModel construction)
        {
            var tileList = new List<Point>();
            var startTile = topLeftTileBounds;
            var buildingPlot = construction.ConstructionSpaceInfo.GetMainArea.TileBounds;
            buildingPlot.X = startTile.X;
            buildingPlot.Y = startTile.Y;
            CheckForTiles(tileList,
                tileProximityFunctionality,
                startTile,
                buildingPlot);
            return tileList.Count;
        }

        public static void GetTooltipString(StringBuilder sb, TileProximityFunctionality tileProximityFunctionality,
            int count)
        {
            // Without a format string, the tooltip gets nothing from this functionality.
            if (string.IsNullOrEmpty(tileProximityFunctionality.CountFormatString))
            {
                return;
            }

            sb.Append(StringDefinitions.GetFormatString(tileProximityFunctionality.CountFormatString,
                count.ToString()));
        }
    }
}
