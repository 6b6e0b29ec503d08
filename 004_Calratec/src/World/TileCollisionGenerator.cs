using DorleZa.Shared.Collision;
using Microsoft.Xna.Framework;
using Shared.Collision;
using Shared.Data;
using Shared.Models;

namespace Calratec.World;

/// <summary>
/// Turns tiles into terrain collision: a tile whose structure blocks movement or is solid is a
/// box as tall as the structure (a wall of 64 when it gives no height), and a raised tile that
/// follows the height rule is a box as tall as it stands.
/// </summary>
public static class TileCollisionGenerator
{
    private const float DefaultWallHeight = 64f;

    /// <summary>
    /// One shape per height, shared by every tile box of that height.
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
                var boxHeight = BoxHeight(tiles[x, y], tileHeights[x, y]);
                if (boxHeight <= 0) continue;

                group.Add(Box(boxHeight), new Vector2(x, y) * Shared.SharedGlobals.TileSize, 0f, CollisionMasks.None);
            }
        }
    }

    /// <summary>
    /// How tall the tile's box is; 0 for none.
    /// </summary>
    public static float BoxHeight(WorldTile tile, sbyte tileHeight)
    {
        var data = TileDataBase.Structures[(byte)tile.Structure];
        var flags = data?.Flags ?? StructureTileFlags.None;

        if (flags.HasAnyFlags(StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision))
        {
            var structureHeight = Math.Max(data!.Height, flags.HasAnyFlags(StructureTileFlags.HeightRule) ? tileHeight : (sbyte)0);
            return structureHeight > 0 ? structureHeight : DefaultWallHeight;
        }

        return flags.HasAnyFlags(StructureTileFlags.HeightRule) && tileHeight > 0 ? tileHeight : 0;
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
