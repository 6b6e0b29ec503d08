/*
 * Maps world-space positions to tile coordinates, reads and writes tiles in the active tile grid,
 * and draws tile overlays. Position lookups divide by the shared tile size and return null when
 * the result falls outside the given grid, so callers must check for null before indexing.
 * GetTiles picks the grid from the current world mode and falls back to a one-tile placeholder
 * grid. The index-based getters, the ref getter and FillBounds all go through GetTiles. The two
 * Draw methods walk a window of tiles around the camera and stamp one highlight sprite per tile,
 * shaded either from world generator noise or from each tile's structure.
 */
using ObteRa.Toolkit;
using Calratec.Graphics;
using Calratec.World;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.Entity;
using System;
using System.Runtime.InteropServices;
using ObteRa.World.Generation;

namespace Calratec.GameModels.Helpers;

public static class ClientWorldTileHelper
{
    /// <summary>
    /// Highlight sprites are cut into 16 by 16 frames, and the frame index chosen at draw time
    /// picks which highlight is shown.
    /// </summary>
    public static readonly SpriteSheet TileHighlightSpriteSheet = DorleZa.Shared.Content.SpriteSheet("media/interface/tile_highlights", 16, 16, new Vector2(0, 0));

    /// <summary>
    /// Reads the local player's position, so Globals.Game.Player must already be set.
    /// </summary>
    public static Point? GetLocalPlayerWorldTile(Shared.Models.WorldTile[,] tiles)
    {
        Vector2 worldPos = Globals.Game.Player.Position2;
        return GetWorldTilePos(tiles, worldPos);
    }

    /// <summary>
    /// The division happens before the bounds checks, so the tests work in tile units. For example,
    /// with a tile size of 16, position (40, 20) becomes (2.5, 1.25) and truncates to tile (2, 1).
    /// Negatives are rejected first because casting -0.5 to int gives 0, which would wrongly land
    /// on a valid tile.
    /// </summary>
    public static Point? GetWorldTilePos(Shared.Models.WorldTile[,] tiles, Vector2 worldPos)
    {
        // Calculate tile position from world pos
        var tileWorldPos = worldPos / SharedGlobals.TileSize;

        if (tileWorldPos.X < 0 || tileWorldPos.Y < 0)
        {
            return null;
        }

        if (tileWorldPos.X >= tiles.GetLength(0) || tileWorldPos.Y >= tiles.GetLength(1))
        {
            return null;
        }

        return new Point((int)tileWorldPos.X, (int)tileWorldPos.Y);
    }

    /// <summary>
    /// Does the same conversion as the overload above, but checks it against a grid of biome ids
    /// instead of tiles.
    /// </summary>
    public static Point? GetWorldTilePos(string[,] tiles, Vector2 worldPos)
    {
        // Calculate tile position from world pos
        var tileWorldPos = worldPos / SharedGlobals.TileSize;

        if (tileWorldPos.X < 0 || tileWorldPos.Y < 0)
        {
            return null;
        }

        if (tileWorldPos.X >= tiles.GetLength(0) || tileWorldPos.Y >= tiles.GetLength(1))
        {
            return null;
        }

        return new Point((int)tileWorldPos.X, (int)tileWorldPos.Y);
    }

    /// <summary>
    /// Null here means the entity stands outside the grid, not that the tile is empty.
    /// </summary>
    public static Shared.Models.WorldTile? GetEntityWorldTile(Shared.Models.WorldTile[,] tiles, EntityWrapper entity)
    {
        var pos = GetWorldTilePos(tiles, entity.Position2);

        if (pos == null)
            return null;

        // pos is known to be non-null at this point, so the cast to Point cannot throw.
        return tiles[((Point)pos).X, ((Point)pos).Y];
    }

    public static string GetEntityBiomeId(string[,] biomeIds, EntityWrapper entity)
    {
        var pos = GetWorldTilePos(biomeIds, entity.Position2);

        if (pos == null)
            return null;

        return biomeIds[((Point)pos).X, ((Point)pos).Y];
    }

    /// <summary>
    /// Unlike the player lookup, this uses the camera's center, so it follows the view rather than
    /// the character.
    /// </summary>
    public static Point? GetCameraCenterWorldTile(Shared.Models.WorldTile[,] tiles)
    {
        var pos = Globals.Game.Camera.CurrentPositionCenter / SharedGlobals.TileSize;

        if (pos.X < 0 || pos.Y < 0)
        {
            return null;
        }

        if (pos.X >= tiles.GetLength(0) || pos.Y >= tiles.GetLength(1))
        {
            return null;
        }

        return new Point((int)pos.X, (int)pos.Y);
    }

    /// <summary>
    /// Rejects negatives before fetching the grid. The grid comes from the current world mode, so
    /// the same coordinates can resolve against different grids as the mode changes.
    /// </summary>
    public static Shared.Models.WorldTile? GetWorldTile(int x, int y)
    {
        if (x < 0 || y < 0)
        {
            return null;
        }

        var tiles = GetTiles();

        if (x >= tiles.GetLength(0) || y >= tiles.GetLength(1))
        {
            return null;
        }

        return tiles[x, y];
    }

    /// <summary>
    /// When the method returns false, tile holds its default value and must not be used.
    /// </summary>
    public static bool TryGetWorldTile(int x, int y, out Shared.Models.WorldTile tile)
    {
        tile = default;

        if (x < 0 || y < 0)
        {
            return false;
        }

        var tiles = GetTiles();

        if (x >= tiles.GetLength(0) || y >= tiles.GetLength(1))
        {
            return false;
        }

        tile = tiles[x, y];

        return true;
    }

    /// <summary>
    /// Sink for out-of-range ref requests, shared by every caller; writes made through such a ref
    /// land here and not in any grid.
    /// </summary>
    static Shared.Models.WorldTile _dummyWorldTile;
    /// <summary>
    /// Never fails for out-of-range coordinates; it returns a ref to _dummyWorldTile instead, so
    /// the result alone does not tell a miss from a real tile.
    /// </summary>
    public static ref Shared.Models.WorldTile GetWorldTileRef(int x, int y)
    {
        if (x < 0 || y < 0)
        {
            return ref _dummyWorldTile;
        }

        var tiles = GetTiles();

        if (x >= tiles.GetLength(0) || y >= tiles.GetLength(1))
        {
            return ref _dummyWorldTile;
        }

        return ref tiles[x, y];
    }

    /// <summary>
    /// In any mode other than Old or Exterior the result is a one-by-one grid, so only (0, 0) is in
    /// range and every other coordinate fails the bounds checks.
    /// </summary>
    public static Shared.Models.WorldTile[,] GetTiles()
    {
        if (WorldHandler.Mode == WorldHandler.WorldMode.Old)
        {
            return OldInteriorWorldHandler.MainWorld.Tiles;
        }

        if (WorldHandler.Mode == WorldHandler.WorldMode.Exterior)
        {
            return GameState.WorldTiles;
        }

        return DummyWorldTiles;
    }

    /// <summary>
    /// The bottom-right corner is exclusive, and both corners are clamped to the grid. For example,
    /// (-3, 2, 5, 4) on a large grid sets Structure on x 0 to 4 and y 2 to 3. Only Structure
    /// changes; Ground is left as it is and nothing here refreshes renders.
    /// </summary>
    public static void FillBounds(int topLeftX, int topLeftY, int bottomRightX, int bottomRightY, Shared.Models.WorldTile.StructureType structureType)
    {
        var tiles = GetTiles();

        topLeftX = Math.Max(0, topLeftX);
        topLeftY = Math.Max(0, topLeftY);

        bottomRightX = Math.Min(bottomRightX, tiles.GetLength(0));
        bottomRightY = Math.Min(bottomRightY, tiles.GetLength(1));

        for (int x = topLeftX; x < bottomRightX; x++)
        {
            for (int y = topLeftY; y < bottomRightY; y++)
            {
                tiles[x, y].Structure = structureType;
            }
        }
    }

    /// <summary>
    /// A single placeholder tile, air over hills, returned by GetTiles when no real grid applies.
    /// </summary>
    static readonly Shared.Models.WorldTile[,] DummyWorldTiles = new Shared.Models.WorldTile[,] { { new Shared.Models.WorldTile
    {
        Structure = Shared.Models.WorldTile.StructureType.Air,
        Ground = Shared.Models.WorldTile.GroundType.Hills
    } } };

    /// <summary>
    /// Returns a highlight frame index and a tint. All three cases use white, so only the index
    /// differs, and Floor shares frame 3 with every structure not listed.
    /// </summary>
    public static (int, Color) GetWorldTileColor(Shared.Models.WorldTile tile)
    {
        (int, Color) water = (1, Color.White);
        (int, Color) farmland = (2, Color.White);
        (int, Color) air = (3, Color.White);

        return tile.Structure switch
        {
            Shared.Models.WorldTile.StructureType.Floor => air,
            Shared.Models.WorldTile.StructureType.Water => water,
            Shared.Models.WorldTile.StructureType.Floor1 => farmland,
            _ => air,
        };
    }

    /// <summary>
    /// Debug overlay drawn only when Globals.TileDebug is on. The tile's own color is fetched but
    /// then replaced by a gray computed from world generator noise, and frame 0 is always used.
    /// </summary>
    public static void Draw(SpriteBatch batch, Shared.Models.WorldTile[,] tiles)
    {
        if (!Globals.TileDebug)
            return;

        var localPlayerTile = GetLocalPlayerWorldTile(tiles);

        if (localPlayerTile == null)
            return;

        int tileSize = SharedGlobals.TileSize;

        // These are the tile coordinates of the camera's current X and Y. They anchor the drawn
        // window, which spans 20 tiles left and right and 15 up and down, clamped to the grid.
        int startPosOffsetPerTileX = (int)(Globals.Game.Camera.CurrentX / tileSize);
        int startPosOffsetPerTileY = (int)(Globals.Game.Camera.CurrentY / tileSize);

        int endPosOffsetTileX = Math.Min(startPosOffsetPerTileX + 20, tiles.GetLength(0));
        int endPosOffsetTileY = Math.Min(startPosOffsetPerTileY + 15, tiles.GetLength(1));

        int drawStartX = Math.Max(startPosOffsetPerTileX - 20, 0);
        int drawStartY = Math.Max(startPosOffsetPerTileY - 15, 0);

        var WorldGenerator = WorldGeneratorContext.WorldGenerator;
        for (int y = drawStartY; y < endPosOffsetTileY; y++)
        {
            for (int x = drawStartX; x < endPosOffsetTileX; x++)
            {
                var worldTileColor = GetWorldTileColor(tiles[x, y]);

                var color = worldTileColor.Item2;

                // The generator arrays are at half the tile resolution and stored row-major, so
                // tile (5, 7) reads entry 2 + 3 * Width.
                var indexX = x / 2;
                var indexY = y / 2;

                float ground = WorldGenerator.GroundValues[indexX + indexY * WorldGenerator.Width];
                float structure = WorldGenerator.StructureValues[indexX + indexY * WorldGenerator.Width];

                float value = 1 - Math.Abs(ground * structure);

                // Raising to the 10th power pushes the gray toward black unless the product is
                // near zero. For example, a product of 0.1 gives 0.9^10, about 0.35.
                value = MathF.Pow(value, 10f);

                color = new Color(value, value, value);

                // Tile coordinates times tile size give the world-space position, and alpha 0.7
                // keeps the world visible underneath.
                TileHighlightSpriteSheet.Draw(batch, new Vector2(x, y) * tileSize, 0, new Color(color, 0.7f), 1, 1, 1);
            }
        }
    }

    /// <summary>
    /// Draws regardless of the debug flag, using the frame index from GetWorldTileColor at 0.4
    /// opacity over the same camera window as the debug overlay.
    /// </summary>
    public static void Draw(SpriteBatch batch, Rectangle bounds, Shared.Models.WorldTile[,] tiles)
    {
        var localPlayerTile = GetLocalPlayerWorldTile(tiles);

        if (localPlayerTile == null)
            return;

        int tileSize = SharedGlobals.TileSize;

        int startPosOffsetPerTileX = (int)(Globals.Game.Camera.CurrentX / tileSize);
        int startPosOffsetPerTileY = (int)(Globals.Game.Camera.CurrentY / tileSize);

        int endPosOffsetTileX = Math.Min(startPosOffsetPerTileX + 20, tiles.GetLength(0));
        int endPosOffsetTileY = Math.Min(startPosOffsetPerTileY + 15, tiles.GetLength(1));

        int drawStartX = Math.Max(startPosOffsetPerTileX - 20, 0);
        int drawStartY = Math.Max(startPosOffsetPerTileY - 15, 0);

        float opacity = 0.4f;

        for (int y = drawStartY; y < endPosOffsetTileY; y++)
        {
            for (int x = drawStartX; x < endPosOffsetTileX; x++)
            {
                var(index, color) = GetWorldTileColor(tiles[x, y]);

                TileHighlightSpriteSheet.Draw(batch, new Vector2(x, y) * tileSize, index, new Color(color, opacity), 1, 1, 1);
            }
        }
    }
}
