/*
 * Component holding a float hit requirement and crafting station flag strings.
 */
using DorleZa.Shared.Attributes;

namespace Shared.Entity.Components;

[EntityComponent]
public struct Furniture
{
    public float RequiredFurnitureModeHits;
    public string[] CraftingStationFlags;
}
