using Shared.Entity;
using Shared.Entity.Components;

namespace ObteRa.Helpers;

public static class EntityRepairHelper
{
    /// <summary>
    /// Whether the client offers to repair the entity: it has health, and less of it than
    /// threshold times its maximum (so 0.9 leaves scratches alone). Never while furniture is
    /// being arranged, where interacting moves things instead.
    /// </summary>
    public static bool ShouldRepairClient(this EntityWrapper entity, bool furnitureMode, float threshold = 1f)
    {
        if (furnitureMode) return false;
        if (!entity.Mask.HasFlags(Component.Vitals)) return false;
        return entity.Health < entity.MaxHealth * threshold;
    }
}
