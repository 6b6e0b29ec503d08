using DorleZa.Shared.Helpers;
using ObteRa.Entities;
using ObteRa.ServerControllers;
using Shared.Data;
using Shared.Models.Construction;

namespace ObteRa.ServerManagers;

/// <summary>
/// Resource storages, with what their changes bring about in the world.
/// </summary>
public static class InternalResourceStorageServerManager
{
    /// <summary>
    /// Each resource the storage holds is put in the world as an entity of the resource's own kind
    /// carrying that amount (as a material storage pit takes it back), and the storage is removed.
    /// A resource with no entity of its own is lost.
    /// </summary>
    public static void DropStorageAndDelete(Guid storageId, Vector3 position, Guid worldId)
    {
        if (!ServerGameState.TryGetInternalResourceStorage(storageId, out var storage))
        {
            return;
        }

        foreach (var resourceAmount in storage.ToResourceAmountsArray())
        {
            DropResource(resourceAmount.ResourceId, resourceAmount.Amount, position, worldId);
        }

        InternalResourceStorageSController.RemoveStorage(storageId);
    }

    /// <summary>
    /// The amount of the resource put in the world as an entity of the resource's own kind carrying
    /// it; null, and the resource lost, when it has no entity of its own.
    /// </summary>
    public static ServerEntityModel? DropResource(string resourceId, int amount, Vector3 position, Guid worldId)
    {
        if (ConstructionResourcesDataBase.GetConstructionResourceOrNull(resourceId)?.DefaultBaseGuid is not { } baseId)
        {
            ServerWarningHelper.Warning($"{nameof(DropResource)}: Resource {resourceId} has no entity to drop {amount} of it as.");
            return null;
        }

        var entity = EntityServerManager.SpawnEntity(new SpawnEntityArgs
        {
            Id = Guid.NewGuid(),
            BaseId = baseId,
            WorldId = worldId,
            Position = position,
        });
        if (entity?.EntityWrapper is { } wrapper)
        {
            wrapper.ConstructionMaterials = new ConstructionMaterialsAggregate
            {
                MaterialAmounts = { [resourceId] = amount }
            };
        }

        return entity;
    }
}
