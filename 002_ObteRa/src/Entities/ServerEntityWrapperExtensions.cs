using Shared.Entity;

namespace ObteRa.Entities;

public static class ServerEntityWrapperExtensions
{
    /// <summary>
    /// The world that the entity's system simulates.
    /// </summary>
    public static Guid GetEntityWorldId(this EntityWrapper entity) => entity.WorldId;
}
