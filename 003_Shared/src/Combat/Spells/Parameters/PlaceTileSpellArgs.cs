/*
 * Holds an optional ground type, optional structure type and maximum distance in tiles.
 */
using Shared.Models;

namespace Shared.Combat.Spells.Parameters;

public class PlaceTileSpellArgs
{
    public WorldTile.GroundType? Ground;
    public WorldTile.StructureType? Structure;
    public int PlacementMaxDistanceTiles;
}
