/*
 * Pairs a tile rectangle with placement requirements and a not-a-structure flag.
 */
using Microsoft.Xna.Framework;

namespace Shared.Models.Construction;

public struct ConstructionTileArea
{
    public Rectangle TileBounds;
    public ConstructionSpaceInfo.PlacementRequirements Requirements;
    public bool IsNotStructure;
}
