using BehaviorMachine;
using Shared.Entity;

namespace ObteRa.Entities;

public static class ServerEntityWrapperExtensions
{
    /// <summary>
    /// The world that the entity's system simulates.
    /// </summary>
    public static Guid GetEntityWorldId(this EntityWrapper entity) => entity.WorldId;

    /// <summary>
    /// The entity of that id that the server simulates beside this one (in its world), or null
    /// when there is none or it is gone.
    /// </summary>
    public static EntityWrapper? GetServerPerceivableEntityByIdOrDefault(this EntityWrapper entity, Guid? id) =>
        EnemyUtil.IsEntityOk(entity.System, id, out var other) ? other : null;
}
