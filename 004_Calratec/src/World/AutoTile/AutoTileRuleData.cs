/*
 * Plain data holder for one auto-tile rule: a special byte, a height order, optional ground and
 * structure types, and six tile-set fields.
 */
using Shared.Models;

namespace Calratec.World.AutoTile;

public class AutoTileRuleData
{
    /// <summary>
    /// Shared empty rule whose HeightOrder of float.MinValue is at or below any other finite height
    /// order.
    /// </summary>
    public static readonly AutoTileRuleData None = new() { HeightOrder = float.MinValue };
    public byte Special;
    public float HeightOrder = 0;

    public WorldTile.GroundType? GroundType;
    public WorldTile.StructureType? StructureType;
    public AutoTile16DetailSet Detail16Set;
    public AutoTile8EdgeSet Edge8Set;
    public AutoTile16TileSet Tile16Set;
    public AutoTileCliffSet CliffSet;
    public AutoTileSimpleWallSet SimpleWallSet;
    public AutoTileSingleSplashSet SingleSplashSet;
}
