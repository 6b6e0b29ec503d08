using DorleZa.Shared.Helpers;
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
            if (ConstructionResourcesDataBase.GetConstructionResourceOrNull(resourceAmount.ResourceId)?.DefaultBaseGuid is not { } baseId)
            {
                ServerWarningHelper.Warning($"{nameof(DropStorageAndDelete)}: Resource {resourceAmount.ResourceId} has no entity to drop {resourceAmount.Amount} of it as.");
                continue;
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
                    MaterialAmounts = { [resourceAmount.ResourceId] = resourceAmount.Amount }
                };
            }
        }

        InternalResourceStorageSController.RemoveStorage(storageId);
    }
}
