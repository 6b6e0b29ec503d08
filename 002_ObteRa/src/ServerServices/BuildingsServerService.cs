using ObteRa.Entities;
using ObteRa.EventBus;
using ObteRa.MessageModels.Buildings;
using ObteRa.MessageModels.InternalResourceStorage;
using ObteRa.Models;
using ObteRa.Server;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using Shared.Entity;
using Shared.Helpers;

namespace ObteRa.ServerServices;

/// <summary>
/// What the players do with buildings: upgrade and remove them, put into and take from their
/// storages, feed their fuel sources, and look at their resource storages.
/// </summary>
public static class BuildingsServerService
{
    /// <summary>
    /// A player upgrades a building, paid from the town of the building named as the source.
    /// </summary>
    [EventBus("try-upgrade-building")]
    public static void OnReceive_TryUpgradeBuilding(TryUpgradeBuildingRequest request, EventBusArgs args)
    {
        if (BuildingsServerManager.TryUpgradeBuilding(request.BuildingId, request.ConstructionId, true, request.ResourcesSourceId))
        {
            BaseServer.Instance.SendGetResponseMessage(args, new TryUpgradeBuildingResponse());
        }
        else
        {
            BaseServer.Instance.SendGetResponseError(args, 1);
        }
    }

    [EventBus("upgrade-building-cheat")]
    public static void OnReceive_UpgradeBuildingCheat(UpgradeBuildingCheatMessage message)
    {
        if (ServerGameState.Config.CheatsEnabled)
        {
            BuildingsServerManager.TryUpgradeBuilding(message.BuildingId, message.ConstructionId, false, Guid.Empty);
        }
    }

    [EventBus("buildings-remove-building")]
    public static void OnReceive_RemoveBuilding(RemoveBuildingMessage message)
    {
        BuildingsSController.RemoveBuilding(message.BuildingId);
    }

    /// <summary>
    /// A player puts a resource entity into the building's storage; one the storage does not take
    /// is put back where the player says.
    /// </summary>
    [EventBus("buildings-deposit-resource-into-storage")]
    public static void OnReceive_DepositEntityIntoStorage(DepositEntityIntoStorageMessage message)
    {
        if (ServerGameState.TryGetServerEntity(message.EntityId, out var entity) && !BuildingsServerManager.TryDepositResourceEntityIntoStorage(entity, message.BuildingId)
            && message.OnErrorEntityPosition is { } position)
        {
            EntityServerManager.MoveEntity(entity.Id, position, entity.WorldId);
        }
    }

    /// <summary>
    /// A player fills an empty bucket from the building's storage; it is told what is left there.
    /// </summary>
    [EventBus("buildings-try-deplete-into-bucket")]
    public static void OnReceive_GetBucketDepleteResourceStorageEndpoint(GetBucketDepleteResourceStorageEndpointRequest request, EventBusArgs args)
    {
        if (ServerGameState.TryGetServerEntity(request.BucketEntityId, out var bucket) && !bucket.TryGetBucketContentFromEntity(out _, out _)
            && ServerGameState.TryGetBuilding(request.BuildingId, out var building)
            && BuildingsServerManager.TryDepleteOutputResourceStorage(new DepleteOutputResourceStorageArgs { Building = building, ResourceId = request.ResourceId, Amount = request.Amount }) is { } left)
        {
            EntityServerManager.SetBucketContent(bucket, BucketEntityHelperShared.BucketContentType.Resource, request.ResourceId, request.Amount);
            BaseServer.Instance.SendGetResponseMessage(args, new GetBucketDepleteResourceStorageEndpointResponse { AmountLeft = left });
        }
        else
        {
            BaseServer.Instance.SendGetResponseError(args, 1);
        }
    }

    /// <summary>
    /// A player empties its bucket into the building's storage; it is told what the storage holds.
    /// </summary>
    [EventBus("buildings-bucket-try-deposit")]
    public static void OnReceive_GetBucketDepositResourceStorageEndpoint(GetBucketDepositResourceStorageEndpointRequest request, EventBusArgs args)
    {
        if (ServerGameState.TryGetServerEntity(request.BucketEntityId, out var bucket) && ServerGameState.TryGetBuilding(request.BuildingId, out var building)
            && BuildingsServerManager.TryDepositBucketIntoStorage(bucket, building) is { } amount)
        {
            BaseServer.Instance.SendGetResponseMessage(args, new GetBucketDepositResourceStorageEndpointResponse { AmountLeft = amount });
        }
        else
        {
            BaseServer.Instance.SendGetResponseError(args, 1);
        }
    }

    [EventBus("buildings-item-to-fuel")]
    public static void OnReceive_TryTurnItemIntoFuelForSource(TryTurnItemIntoFuelForSourceMessage message)
    {
        BuildingsServerManager.TryTurnItemIntoFuelForSource(message);
    }

    /// <summary>
    /// A player looks at a building's resource storage (its output one, when asked and it has one):
    /// it is sent the storage and hears of its changes until it stops.
    /// </summary>
    [EventBus("buildings-get-and-listen-internal-resource-storage")]
    public static void OnReceive_GetAndListenInternalResourceStorage(GetInternalResourceStorageForBuildingMessage message, EventBusArgs args)
    {
        if (ServerGameState.TryGetBuilding(message.BuildingId, out var building)
            && (message.Type == IOStorageType.Output ? building.InstanceModel.OutputResourceStorageId ?? building.InstanceModel.ResourceStorageId : building.InstanceModel.ResourceStorageId) is { } storageId
            && ServerGameState.TryGetInternalResourceStorage(storageId, out var storage))
        {
            ServerState_InternalResourceStoragePlayerListenersController.AddListener(storageId, args.Peer);
            BaseServer.Instance.SendGetResponseMessage(args, new GetInternalResourceStorageResponse { BuildingId = building.InstanceModel.Id, Model = storage });
        }
        else
        {
            BaseServer.Instance.SendGetResponseError(args, 1);
        }
    }

    [EventBus("internal-resource-storage-unregister-listener")]
    public static void OnReceive_StopListeningOnInternalResourceStorage(StopListeningOnInternalResourceStorageMessage message, EventBusArgs args)
    {
        ServerState_InternalResourceStoragePlayerListenersController.RemoveListener(message.Id, args.Peer);
    }
}
