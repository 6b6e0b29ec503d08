using ObteRa.Models.Worlds;
using Shared.Entity;

namespace ObteRa.ServerControllers;

/// <summary>
/// The exterior worlds: maps that stand on their own, outside the outside world.
/// </summary>
public static class ExteriorWorldServerController
{
    /// <summary>
    /// The exterior world is gone (out of the registry already): its entities go with it.
    /// </summary>
    public static void RemoveWorld(WorldModel world)
    {
        EntitySController.RemoveAllEntitiesInWorld(world, new EntityRemoveInfo { RemoveType = EntityRemoveType.WorldRemoved });
    }
}
