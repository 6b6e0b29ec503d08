using DorleZa.Shared.Collision;
using Microsoft.Xna.Framework;
using Shared.Collision;
using Shared.Data;
using Shared.Models;

namespace Calratec.World;

/// <summary>
/// Turns tiles into terrain collision. A tile whose structure blocks movement or is solid is a
/// column: from the structure's depth (pits and water reach down) or the ground, up to the
/// structure's height, or a wall's 64 above the ground when it gives none. A raised tile that
/// follows the height rule is a column as tall as it stands.
/// </summary>
public static class TileCollisionGenerator
{
    private const float DefaultWallHeight = 64f;

    /// <summary>
    /// One shape per height, shared by every tile column of that height.
    /// </summary>
    private static readonly Dictionary<float, CollisionRectangle> Boxes = [];

    public static void BuildCollision(WorldTile[,] tiles, sbyte[,] tileHeights, CollisionTerrainGroup group, int startX, int startY, int endX, int endY)
    {
        var width = tiles.GetLength(0);
        var height = tiles.GetLength(1);
        for (var y = Math.Max(startY, 0); y < Math.Min(endY, height); y++)
        {
            for (var x = Math.Max(startX, 0); x < Math.Min(endX, width); x++)
            {
                var (bottom, columnHeight) = ColumnOf(tiles[x, y], tileHeights[x, y]);
                if (columnHeight <= 0) continue;

                group.Add(Box(columnHeight), new Vector2(x, y) * Shared.SharedGlobals.TileSize, bottom, CollisionMasks.None);
            }
        }
    }

    /// <summary>
    /// Where the tile's column starts and how tall it is; a height of 0 means none.
    /// </summary>
    public static (float Bottom, float Height) ColumnOf(WorldTile tile, sbyte tileHeight)
    {
        var data = TileDataBase.Structures[(byte)tile.Structure];
        var flags = data?.Flags ?? StructureTileFlags.None;
        var raised = flags.HasAnyFlags(StructureTileFlags.HeightRule) ? tileHeight : 0;

        if (flags.HasAnyFlags(StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision))
        {
            float bottom = Math.Min(0, (int)data!.Height);
            float top = Math.Max(data.Height, raised);
            if (top <= 0) top = DefaultWallHeight;
            return (bottom, top - bottom);
        }

        return raised > 0 ? (0f, raised) : (0f, 0f);
    }

    private static CollisionRectangle Box(float height)
    {
        if (!Boxes.TryGetValue(height, out var box))
        {
            box = new CollisionRectangle(Shared.SharedGlobals.TileSize, Shared.SharedGlobals.TileSize, 0, 0) { Height3D = height };
            Boxes[height] = box;
        }

        return box;
    }
}
