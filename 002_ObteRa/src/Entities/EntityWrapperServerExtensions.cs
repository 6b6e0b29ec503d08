using Shared.Entity;

namespace ObteRa.Entities;

public static class EntityWrapperServerExtensions
{
    /// <summary>
    /// The server's model of the simulated entity (its stored parameters, inventory, ...), if the
    /// server holds one.
    /// </summary>
    public static ServerEntityModel? ToServerEntity(this EntityWrapper entity)
    {
        return ServerGameState.Entities.GetValueOrDefault(entity.Id);
    }
}
