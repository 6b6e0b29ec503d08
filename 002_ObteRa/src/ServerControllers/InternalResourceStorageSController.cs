/*
 * Keeps the resource storages held in ServerGameState.InternalResourceStorages and changes their
 * amounts. Creation and removal register or drop whole storages by id; the other methods take a
 * storage and add, remove, move or clamp amounts through the model's own checks
 * (TryAdjustByAmount, CanAdjustByAmount, GetSpaceLeft). Changes are reported in one of two ways:
 * an UpdateInternalResourceStorageChangedMessage listing (resourceId, new amount) pairs, or
 * resource ids added to a HashSet from the caller so several calls can be batched into one update
 * later. A null message means nothing changed. The town cost check only plans and changes no
 * storage.
 */
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.InternalResourceStorage;
using ObteRa.Models;
using Shared.Data;
using Shared.Models.Items;
using System.Collections.Generic;

namespace ObteRa.ServerControllers;

public static class InternalResourceStorageSController
{
    /// <summary>
    /// Every key of msg.ResourceAmounts must exist in the construction resource database before
    /// game state is touched; one unknown key aborts creation and returns null. The keys of
    /// MaximumResourceAmounts are not checked.
    /// </summary>
    public static InternalResourceStorageModel CreateInternalResourceStorage(CreateNewInternalResourceStorageMessage msg)
    {
        //Verify that the resource types exist in the database
        foreach (var kvp in msg.ResourceAmounts)
        {
            if (ConstructionResourcesDataBase.GetConstructionResourceOrNull(kvp.Key) == null)
            {
                ServerWarningHelper.Warning($"Unknown resource type {kvp.Key}. Couldn't find it in the DataBase. Aborting");
                return null;
            }
        }

        //Create the new InternalResourceStorage at server level
        var newInternalResourceStorage = new InternalResourceStorageModel
        {
            Id = msg.NewId,
            ResourceAmounts = msg.ResourceAmounts,
            MaximumResourceAmounts = msg.MaximumResourceAmounts
        };

        //Add it to the game state
        var result = ServerGameState.InternalResourceStorages.TryAdd(msg.NewId, newInternalResourceStorage);

        // TryAdd fails when msg.NewId is already registered; the existing storage stays in place
        // and the new model is dropped.
        if (!result)
        {
            ServerWarningHelper.Warning($"Failed to add new InternalResourceStorage to the game state. ID: {msg.NewId}");
            return null;
        }

        return newInternalResourceStorage;
    }

    /// <summary>
    /// Returns null for an unknown id. Each listed resource has its maximum overwritten, and a
    /// stored amount above the new maximum is lowered to it: stock 80 with a new maximum 50 becomes
    /// 50. Resources not yet in ResourceAmounts are not added, and maximums not listed keep their
    /// old values.
    /// </summary>
    public static InternalResourceStorageModel UpdateInternalResourceStorageMaximums(Guid storageId, IEnumerable<ResourceAmount> newMaximum)
    {
        if (!ServerGameState.InternalResourceStorages.TryGetValue(storageId, out InternalResourceStorageModel storage))
        {
            return null;
        }

        // A storage without a maximums dictionary gets an empty one, so the indexer writes below
        // have somewhere to go.
        storage.MaximumResourceAmounts ??= new();

        foreach (var r in newMaximum)
        {
            storage.MaximumResourceAmounts[r.ResourceId] = r.Amount;

            //Clamp the amount if necessary
            if (storage.ResourceAmounts.TryGetValue(r.ResourceId, out int currentAmount) && currentAmount > r.Amount)
            {
                storage.ResourceAmounts[r.ResourceId] = r.Amount;
            }
        }

        return storage;
    }

    /// <summary>
    /// This function removes resources from this storage and returns which resources
    /// were removed and how many items there are left in the pile
    /// </summary>
    public static UpdateInternalResourceStorageChangedMessage DepleteResource(InternalResourceStorageModel storage, string resourceId, int amount)
    {
        // Removal goes through TryAdjustByAmount with a negated amount; if it refuses, the storage
        // is unchanged and no message is built.
        if (!storage.TryAdjustByAmount(resourceId, -amount))
        {
            ServerWarningHelper.Warning($"Failed to deplete amount {amount} of resource {resourceId} from storage with ID {storage.Id}");
            return null;
        }

        var message = new UpdateInternalResourceStorageChangedMessage();
        message.StorageId = storage.Id;
        // The pair carries the amount left in the storage after depletion, which is what clients
        // receive as the new value.
        message.ResourceAmountsUpdates = [
            (resourceId, storage.GetResourceAmount(resourceId))
        ];

        return message;
    }
    /// <summary>
    /// Same depletion as DepleteResource, but it records the id in the caller's set instead of
    /// building a message, so several depletions can share one update; repeated ids collapse in the
    /// set.
    /// </summary>
    public static bool TryDepleteResource(InternalResourceStorageModel storage, string resourceId, int amount, HashSet<string> changes)
    {
        if (!storage.TryAdjustByAmount(resourceId, -amount))
        {
            ServerWarningHelper.Warning($"Failed to deplete amount {amount} of resource {resourceId} from storage with ID {storage.Id}");
            return false;
        }

        changes.Add(resourceId);
        return true;
    }

    /// <summary>
    /// Takes as much of each request as the storage can give and writes the unmet remainder back
    /// into the caller's array. Example: request 30, stock 25, LeaveAmount 10 gives 15 available,
    /// so 15 is removed, the stock drops to 10 and the array entry becomes 15. Returns null when no
    /// resource changed.
    /// </summary>
    public static UpdateInternalResourceStorageChangedMessage DepleteResources_Destructive(InternalResourceStorageModel storage, ResourceAmount[] resourceAmounts, Dictionary<string, Models.Logistics.LogisticsConnectionParameter> logisticsConnectionParameters)
    {
        var changes = new List<(string, int)>();
        for (int i = 0; i < resourceAmounts.Length; i++)
        {
            // The ref lets the subtraction at the end of the loop update the caller's array
            // element.
            ref var resourceAmount = ref resourceAmounts[i];
            var resourceId = resourceAmount.ResourceId;
            var amount = resourceAmount.Amount;

            if(amount <= 0)
            {
                continue;
            }

            // Resources the storage has never registered are skipped, not created.
            if(!storage.ResourceAmounts.TryGetValue(resourceId, out var availableAmount))
            {
                continue;
            }

            if(availableAmount <= 0)
            {
                continue;
            }

            // LeaveAmount is a reserve that is never taken; when it meets or exceeds the stock,
            // the check below skips the resource.
            if (logisticsConnectionParameters != null && logisticsConnectionParameters.TryGetValue(resourceId, out var logisticsParam))
            {
                availableAmount -= logisticsParam.LeaveAmount;
            }

            if(availableAmount <= 0)
            {
                continue;
            }

            amount = Math.Min(availableAmount, amount);

            // A refused adjustment is skipped without a warning and leaves no entry in the
            // message.
            if (!storage.TryAdjustByAmount(resourceId, -amount))
            {
                continue;
            }

            changes.Add((resourceId, storage.GetResourceAmount(resourceId)));
            resourceAmount.Amount -= amount;
        }

        if(changes.Count == 0)
        {
            return null;
        }

        return new UpdateInternalResourceStorageChangedMessage()
        {
            StorageId = storage.Id,
            ResourceAmountsUpdates = changes.ToArray()
        };
    }

    /// <summary>
    /// Same rules and result as DepleteResources_Destructive, but the caller's array is only read.
    /// How much of each request went unmet is not reported back.
    /// </summary>
    public static UpdateInternalResourceStorageChangedMessage DepleteResources(InternalResourceStorageModel storage, ResourceAmount[] resourceAmounts, Dictionary<string, Models.Logistics.LogisticsConnectionParameter> logisticsConnectionParameters)
    {
        var changes = new List<(string, int)>();
        for (int i = 0; i < resourceAmounts.Length; i++)
        {
            var resourceAmount = resourceAmounts[i];
            var resourceId = resourceAmount.ResourceId;
            var amount = resourceAmount.Amount;

            if (amount <= 0)
            {
                continue;
            }

            if (!storage.ResourceAmounts.TryGetValue(resourceId, out var availableAmount))
            {
                continue;
            }

            if (availableAmount <= 0)
            {
                continue;
            }

            if (logisticsConnectionParameters != null && logisticsConnectionParameters.TryGetValue(resourceId, out var logisticsParam))
            {
                availableAmount -= logisticsParam.LeaveAmount;
            }

            if (availableAmount <= 0)
            {
                continue;
            }

            amount = Math.Min(availableAmount, amount);

            if (!storage.TryAdjustByAmount(resourceId, -amount))
            {
                continue;
            }

            changes.Add((resourceId, storage.GetResourceAmount(resourceId)));
        }

        if (changes.Count == 0)
        {
            return null;
        }

        return new UpdateInternalResourceStorageChangedMessage()
        {
            StorageId = storage.Id,
            ResourceAmountsUpdates = changes.ToArray()
        };
    }

    /// <summary>
    /// All or nothing: the whole aggregate is checked with
    /// CanAdjustByConstructionMaterialsAggregate first, and null is returned if it does not fit.
    /// Then every non-zero value is added, so negative values subtract.
    /// </summary>
    public static UpdateInternalResourceStorageChangedMessage AdjustStorageWithResourceAggregate(InternalResourceStorageModel storage, Shared.Models.Construction.ConstructionMaterialsAggregate constructionMaterials)
    {
        if (!storage.CanAdjustByConstructionMaterialsAggregate(constructionMaterials))
        {
            return null;
        }

        var changesList = new List<(string, int)>();
        foreach (var buildAgg in constructionMaterials.MaterialAmounts)
        {
            // Zero entries are skipped so the message lists only real changes. The += reads the
            // existing entry, so each non-zero key must already be in ResourceAmounts.
            if (buildAgg.Value != 0)
            {
                storage.ResourceAmounts[buildAgg.Key] += buildAgg.Value;
                changesList.Add((buildAgg.Key, storage.ResourceAmounts[buildAgg.Key]));
            }
        }
        return new UpdateInternalResourceStorageChangedMessage()
        {
            ResourceAmountsUpdates = [.. changesList],
            StorageId = storage.Id
        };
    }

    /// <summary>
    /// For each of the first moveResourcesCount entries, it moves the smallest of the requested
    /// amount, the target's free space and the source's stock. This lets the caller reuse an array
    /// larger than the batch. Example: request 40, space 25, stock 30 moves 25.
    /// </summary>
    public static bool MoveWhateverPossibleFromSourceToDestination(InternalResourceStorageModel sourceResourceInventory, InternalResourceStorageModel targetResourceInventory, ResourceAmount[] moveResourcesArray, int moveResourcesCount, HashSet<string> sourceChanges, HashSet<string> targetChanges)
    {        
        for (int i = 0; i < moveResourcesCount; i++)
        {
            var itemId = moveResourcesArray[i].ResourceId;
            var amount = moveResourcesArray[i].Amount;

            //See how much there is left of space in the target
            var spaceLeft = targetResourceInventory.GetSpaceLeft(itemId);
            amount = Math.Min(amount, spaceLeft);

            //See how much the source has
            var sourceAmount = sourceResourceInventory.GetResourceAmount(itemId);
            amount = Math.Min(amount, sourceAmount);

            //If there is a valid amount, move it
            if (amount > 0)
            {
                // The boolean results of both adjustments are ignored; the ids are recorded
                // whenever a positive amount was computed.
                targetResourceInventory.TryAddAmountOrRegisterNewResource(itemId, amount);
                targetChanges.Add(itemId);

                sourceResourceInventory.TryAdjustByAmount(itemId, -amount);
                sourceChanges.Add(itemId);
            }
        }

        // The set may already hold ids from earlier calls, so true can also mean that earlier
        // moves changed the source.
        if (sourceChanges.Count == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// A zero amount succeeds with nothing added. Without partial stacks, the whole amount must fit
    /// or false is returned. With them, only what fits is added: space 5 and amount 8 adds 5 and
    /// reports addedAmount 5. No space at all returns false.
    /// </summary>
    public static bool TryAddToStorage(InternalResourceStorageModel storageModel, string resourceId, int amount, bool allowPartialStack, HashSet<string> changes, out int addedAmount)
    {
        addedAmount = 0;
        if (amount == 0)
        {
            return true;
        }

        if (!allowPartialStack)
        {
            if (!storageModel.CanAdjustByAmount(resourceId, amount))
            {
                return false;
            }
        }

        addedAmount = Math.Min(storageModel.GetSpaceLeft(resourceId), amount);

        if (addedAmount == 0)
        {
            return false;
        }

        // The += needs resourceId already present in ResourceAmounts.
        storageModel.ResourceAmounts[resourceId] += addedAmount;
        changes.Add(resourceId);

        return true;
    }

    /// <summary>
    /// Every entry is checked on its own against the current state before anything changes, so one
    /// failing entry returns null and leaves the storage untouched.
    /// </summary>
    public static UpdateInternalResourceStorageChangedMessage TryAddToStorage(InternalResourceStorageModel storageModel, IReadOnlyCollection<ResourceAmount> resourceAmounts)
    {
        //Check storage volume
        foreach (var resAgg in resourceAmounts)
        {
            if (!storageModel.CanAdjustByAmount(resAgg.ResourceId, resAgg.Amount))
            {
                return null;
            }
        }

        var changesList = new List<(string, int)>();
        foreach (var resAgg in resourceAmounts)
        {
            if (resAgg.Amount != 0)
            {
                storageModel.ResourceAmounts[resAgg.ResourceId] += resAgg.Amount;
                changesList.Add((resAgg.ResourceId, storageModel.ResourceAmounts[resAgg.ResourceId]));
            }
        }


        return new UpdateInternalResourceStorageChangedMessage
        {
            ResourceAmountsUpdates = changesList.ToArray(),
            StorageId = storageModel.Id
        };
    }

    /// <summary>
    /// Rejects non-positive amounts and amounts that don't fit whole. On success the message
    /// carries the new total for that resource.
    /// </summary>
    public static UpdateInternalResourceStorageChangedMessage TryAddToStorage(InternalResourceStorageModel storageModel, string resourceId, int amount)
    {
        if(amount <= 0)
        {
            return null;
        }

        if (!storageModel.CanAdjustByAmount(resourceId, amount))
        {
            return null;
        }

        storageModel.ResourceAmounts[resourceId] += amount;

        return new UpdateInternalResourceStorageChangedMessage
        {
            ResourceAmountsUpdates = [(resourceId, storageModel.ResourceAmounts[resourceId])],
            StorageId = storageModel.Id
        };
    }

    /// <summary>
    /// Read-only check: false as soon as any entry asks for more than is stored, and true for an
    /// empty array. Logistics reserves are not considered.
    /// </summary>
    public static bool CheckCanRemoveResources(InternalResourceStorageModel storage, ResourceAmount[] resourceAmounts)
    {
        foreach (var re in resourceAmounts)
        {
            if (re.Amount > storage.GetResourceAmount(re.ResourceId))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The storage is removed from game state first, and the player-listener controller is told
    /// only if it existed.
    /// </summary>
    public static void RemoveStorage(Guid storageId)
    {
        if (!ServerGameState.InternalResourceStorages.Remove(storageId))
        {
            ServerWarningHelper.Warning($"Tried removing internal resource storage with id {storageId} but it didn't exist in the server game state.");
            return;
        }

        ServerServices.ServerState_InternalResourceStoragePlayerListenersController.RemoveStorage(storageId);
    }

    /// <summary>
    /// Plans greedily over the town's material storage buildings in the order returned, taking from
    /// each as much as is still owed per material; nothing is deducted. The plan is keyed by
    /// building id. Example: 100 wood owed, storage A holds 60 and B holds 70, so the plan takes 60
    /// from A and 40 from B.
    /// </summary>
    public static (bool canSpend, Dictionary<Guid, List<ResourceAmount>> CostPerStorage) CanSpendConstructionUpgradeCostForTown(Shared.Models.Construction.ConstructionModel construction, Guid townId)
    {
        if (!ServerGameState.TryGetTown(townId, out var town))
        {
            return (false, new());
        }

        var matStorages = ServerManagers.TownsServerManager.GetAllMaterialStoragesForTown(town.Model);

        // Working on a copy keeps the construction's requirement dictionary unchanged while
        // planning.
        var costLeft = new Dictionary<string, int>(construction.ConstructionMaterialsRequirement.MaterialAmounts);

        var costsPerStorage = new Dictionary<Guid, List<ResourceAmount>>();

        foreach (var mid in matStorages)
        {
            if (!ServerGameState.TryGetBuilding(mid, out var matStorage))
            {
                continue; //Nope!
            }

            if (!matStorage.InstanceModel.ResourceStorageId.HasValue)
            {
                ServerWarningHelper.Warning($"Material storage {mid} doesn't have an internal resource storage ID");
                continue;
            }

            if (!ServerGameState.TryGetInternalResourceStorage(matStorage.InstanceModel.ResourceStorageId.Value, out var internalResourceStorage))
            {
                continue;
            }

            var incurredCost = new List<ResourceAmount>();
            foreach((var mat, var amountLeft) in costLeft)
            {
                if (amountLeft == 0)
                {
                    continue;
                }

                var storageHas = internalResourceStorage.GetResourceAmount(mat);

                if (storageHas == 0)
                {
                    continue;
                }

                var consumed = Math.Min(storageHas, amountLeft);

                costLeft[mat] -= consumed;

                incurredCost.Add(new()
                {
                    Amount = consumed,
                    ResourceId = mat
                });
            }

            // Buildings that contribute nothing still get an entry with an empty list.
            costsPerStorage[mid] = incurredCost;
        }

        // The flag is set when any material still has a positive amount owed, so the result
        // returns its negation as canSpend.
        bool success = false;
        foreach(var val in costLeft.Values)
        {
            if(val > 0)
            {
                success = true;
                break;
            }
        }

        return (!success, costsPerStorage);
    }
}
