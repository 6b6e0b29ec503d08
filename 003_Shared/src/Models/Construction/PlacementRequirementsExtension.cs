/*
 * HasFlags is true only when every bit of flag is set in mask, so a zero flag always passes.
 */
namespace Shared.Models.Construction;

public static class PlacementRequirementsExtension
{
    public static bool HasFlags(this ConstructionSpaceInfo.PlacementRequirements mask, ConstructionSpaceInfo.PlacementRequirements flag) => (mask & flag) == flag;
}
