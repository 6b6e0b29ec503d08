using System.Diagnostics.CodeAnalysis;
using Shared.Entity.Components;
using Shared.Entity;

namespace ObteRa.Entities;

/// <summary>
/// The entity templates of the server, by base id: each template is an entity system that holds
/// the one entity (at index 0) which spawned entities of that base are copied from.
/// </summary>
public static class ServerEntityDataManager
{
    public static readonly Dictionary<Guid, EntitySystem> EntitySystems = new();

    public static bool TryGetEntityBaseData(Guid baseId, [MaybeNullWhen(false)] out EntityWrapper entityData)
    {
        if (EntitySystems.TryGetValue(baseId, out var system) && system.Mask[0] != Component.None)
        {
            entityData = system.General[0].Wrapper;
            return true;
        }

        entityData = null;
        return false;
    }
}
