using Calratec.Graphics.Batcher;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Models;
using System.Diagnostics.CodeAnalysis;

using static Shared.Models.WorldTile;
using static Calratec.World.AutoTile.AutoTiler;

using static Calratec.World.AutoTile.SpriteSheetExtensions;
using DorleZa.Shared.Tiled;

namespace Calratec.World.AutoTile;

public static class AutoTilerTallTree
{
    /// <summary>
    /// Centre entry 15 means the tile itself sets all four corners.
    /// </summary>
    private static readonly int[] MappingRulesDiagonalSurroundingFlags = [8, 9, 1, 12, 15, 3, 4, 6, 2];
}
