using ObteRa.Entities;
using Shared.Entity;

namespace ObteRa.World;

/// <summary>
/// The server's look at a world's entities: the entity system that collides them.
/// </summary>
public static class ServerWorldHandler
{
    /// <summary>
    /// The entity system of the world, which finds the entities in an area; null when the world
    /// has none yet.
    /// </summary>
    public static EntitySystem? GetEntityCollisionsOrNull(Guid worldId)
    {
        return ServerEntitySystemManager.WorldIdToSystemMap.TryGetValue(worldId, out var systems) ? systems.System : null;
    }
}
