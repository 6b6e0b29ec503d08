using DorleZa.Shared.Helpers;
using ObteRa.Entities;
using ObteRa.MessageModels.Buildings;
using ObteRa.MessageModels.InternalResourceStorage;
using ObteRa.MessageModels.Worlds;
using ObteRa.Models.Buildings;
using ObteRa.Models.Worlds;
using ObteRa.Server;
using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using ObteRa.SimulationModels;
using ObteRa.SyncStrategies;
using Shared;
using Shared.Constants;
using Shared.Data;
using Shared.Entity;
using Shared.Helpers;
using Shared.Messages;
using Shared.Models;
using Shared.Models.Buildings;
using Shared.Models.Construction;
using Shared.Models.Items;
using ObteRa.Toolkit;

namespace ObteRa.ServerManagers;

public static class BuildingsServerManager
{
    /// <summary>
    /// The buildings whose whole footprint (in world units) meets the circle.
    /// </summary>
    public static IEnumerable<BuildingSimulationModel> GetBuildingsIntersectingCircleArea(Vector2 circlePos, float radius)
    {
        foreach (var building in ServerGameState.Buildings.Values)
        {
            Rectangle tileBounds = building.InstanceModel.TileBounds;
            if (CandideMathHelper.RectangleIntersectsCircle(TileBoundsHelper.GetCenteredPositionFromTileBounds(tileBounds),
                    tileBounds.Width * FarmGame.WORLD_TILE_SIZE, tileBounds.Height * FarmGame.WORLD_TILE_SIZE, circlePos, radius))
            {
                yield return building;
            }
        }
    }

    /// <summary>
    /// Adds the amount of the resource to the building's resource storage, whole or not at all,
    /// and tells the players.
    /// </summary>
    public static bool TryAddResourceAggregateIntoStorage(string resourceId, int amount, BuildingSimulationModel building)
    {
        return TryAdjustStorage(building, new ConstructionMaterialsAggregate { MaterialAmounts = new() { [resourceId] = amount } });
    }

    /// <summary>
    /// The resource entity goes into the building's resource storage: its materials are added,
    /// whole or not at all, and the entity is removed as stored.
    /// </summary>
    public static bool TryDepositResourceEntityIntoStorage(ServerEntityModel entity, Guid buildingId)
    {
        if (!ServerGameState.TryGetBuilding(buildingId, out var building) || entity.EntityWrapper?.ConstructionMaterials is not { } materials
            || !TryAdjustStorage(building, materials))
        {
            return false;
        }

        EntityServerManager.RemoveEntity(entity.Id, new EntityRemoveInfo { RemoveType = EntityRemoveType.Stored });
        return true;
    }

    private static bool TryAdjustStorage(BuildingSimulationModel building, ConstructionMaterialsAggregate materials)
    {
        if (building.InstanceModel.ResourceStorageId is not { } storageId || !ServerGameState.TryGetInternalResourceStorage(storageId, out var storage)
            || InternalResourceStorageSController.AdjustStorageWithResourceAggregate(storage, materials) is not { } update)
        {
            return false;
        }

        InternalResourceStorageServerService.Send_StorageChanged(update);
        return true;
    }

    /// <summary>
    /// Makes the building that the construction names on the tiles, in the town given: its
    /// exterior world (and interior, where its kind has one), a resource storage where its
    /// logistics take or give resources, a storage and an output inventory where they take or give
    /// items, and its citizen slots. The players are told, the building joins its town (one that
    /// starts a town, given none, founds a new one), and the decorations in its reach are counted.
    /// Null when the building or its exterior map is unknown.
    /// </summary>
    public static BuildingSimulationModel? TryCreateBuilding(ConstructionModel construction, Rectangle tileBounds, Guid? townId, Guid? constructionSiteId)
    {
        if (BuildingDataBase.GetBuildingOrNull(construction.SpawnedId) is not { } data || ServerRunState.OutsideWorld is not { } outside)
        {
            return null;
        }

        var instance = new BuildingInstanceModel
        {
            Id = Guid.NewGuid(),
            BuildingDataId = data.Id,
            BuildingTypeId = data.BuildingTypeId,
            ConstructionId = construction.Id,
            TileBounds = tileBounds,
            TownId = townId ?? (data.CanStartTown ? Guid.NewGuid() : null),
            Input = data.Input,
            Output = data.Output,
            Parameters = new(data.Parameters ?? []),
        };
        WorldModel? NewWorld(string? mapName, WorldModel.WorldType type) => mapName == null ? null : WorldSController.NewWorld(new NewWorldMessage
        {
            WorldId = Guid.NewGuid(), Name = data.Id, MapName = mapName, Type = type, ParentWorldId = outside.Id, BuildingId = instance.Id,
            Interior = type == WorldModel.WorldType.Interior ? WorldModel.InteriorType.Building : WorldModel.InteriorType.None,
        });
        // The building is known before its worlds are made, so that their entities start with it.
        var building = new BuildingSimulationModel { InstanceModel = instance };
        ServerGameState.Buildings[instance.Id] = building;
        if (NewWorld(data.ExteriorMap, WorldModel.WorldType.Exterior) is not { } exterior)
        {
            ServerGameState.Buildings.Remove(instance.Id);
            return null;
        }

        WorldModel? interior = NewWorld(data.InteriorMap, WorldModel.WorldType.Interior);
        (instance.ExteriorWorldId, instance.ExteriorMapName, instance.InteriorWorldId) = (exterior.Id, exterior.MapName, interior?.Id);
        BuildingLogisticsConfig input = data.Input ?? default, output = data.Output ?? default;
        if (input.AcceptsRepeatingResources || input.AcceptsRequestingResources || output.AcceptsRepeatingResources || output.AcceptsRequestingResources)
        {
            instance.ResourceStorageId = InternalResourceStorageSController.CreateInternalResourceStorage(new CreateNewInternalResourceStorageMessage
            {
                NewId = Guid.NewGuid(), ResourceAmounts = ConstructionResourcesDataBase.DataMap.Keys.ToDictionary(id => id, _ => 0),
            })?.Id;
        }

        Guid? NewInventory(bool takesItems, int size) => takesItems
            ? SimpleInventorySController.CreateNewInventory(new CreateNewInventoryMessage { InventorySize = size, InventoryType = InventoryType.Default }, false).Id : null;
        // An altar holds what is offered at it in its storage, which its offering view shows, and a
        // material storage the items that its pit takes.
        instance.StorageInventoryId = NewInventory(input.AcceptsRepeatingItems || input.AcceptsRequestingItems || data.BuildingTypeId is BuildingTypeIds.Altar or BuildingTypeIds.MaterialStorage,
            SharedGlobals.DefaultStorageInventorySize);
        instance.OutputInventoryId = NewInventory(output.AcceptsRepeatingItems || output.AcceptsRequestingItems, SharedGlobals.DefaultOutputInventorySize);

        AddCitizenSlots(building, data);

        WorldTileServerManager.FillRectangle(tileBounds, null, WorldTile.StructureType.OccupiedFloor);
        BaseServer.Instance.SendHostMessage("buildings-new-building-spawned", new BuildingSpawnedMessage
        {
            BuildingInstance = instance,
            BuildingCitizenSlots = GetCitizenSlots(instance),
            ConstructionSiteId = constructionSiteId,
            ExteriorWorldModel = exterior,
            InteriorWorldModel = interior,
        }, SyncStrategy.SendToAll);
        if (instance.TownId is { } id)
        {
            TownsServerManager.AddBuilding(id, instance, data);
        }

        DecorationsSController.NewBuildingCreatedGetDecorations(building);
        return building;
    }

    /// <summary>
    /// The building becomes what the upgrade names (the construction must upgrade the building it
    /// is), paid from its town's material storages unless consumeMaterials is off: its maps
    /// change to the new kind's, it gets the new kind's further citizen slots, and the players are
    /// told.
    /// </summary>
    public static bool TryUpgradeBuilding(Guid buildingId, string constructionId, bool consumeMaterials, Guid resourceSourceId)
    {
        if (!ServerGameState.TryGetBuilding(buildingId, out var building) || ConstructionDataBase.GetConstructionOrNull(constructionId) is not { } construction
            || construction.UpgradeForId != building.InstanceModel.BuildingDataId || BuildingDataBase.GetBuildingOrNull(construction.SpawnedId) is not { } data
            || consumeMaterials && !ConstructionsServerManager.TrySpendConstructionUpgrade(construction, resourceSourceId))
        {
            return false;
        }

        BuildingInstanceModel instance = building.InstanceModel;
        (instance.BuildingDataId, instance.BuildingTypeId, instance.ConstructionId) = (data.Id, data.BuildingTypeId, construction.Id);
        foreach (var (worldId, mapName) in new[] { (instance.ExteriorWorldId, data.ExteriorMap), (instance.InteriorWorldId ?? Guid.Empty, data.InteriorMap) })
        {
            if (mapName != null && ServerGameState.Worlds.TryGetValue(worldId, out var world) && WorldSController.ChangeWorldMap(world, mapName, true))
            {
                BaseServer.Instance.SendHostMessage("change-world-map", new ChangeWorldMapMessage { WorldId = worldId, NewMapName = mapName }, SyncStrategy.SendToAll);
            }
        }

        instance.ExteriorMapName = ServerGameState.Worlds.GetValueOrDefault(instance.ExteriorWorldId)?.MapName ?? instance.ExteriorMapName;
        AddCitizenSlots(building, data);
        BaseServer.Instance.SendHostMessage("building-upgraded", new BuildingUpgradedMessage { BuildingInstance = instance, CitizenSlots = GetCitizenSlots(instance) },
            SyncStrategy.SendToAll);
        return true;
    }

    /// <summary>
    /// A citizen slot for each of the kind's slots that the building does not have yet, with the job
    /// of its kind.
    /// </summary>
    private static void AddCitizenSlots(BuildingSimulationModel building, BuildingData data)
    {
        foreach (CitizenSlotData slotData in data.CitizenSlots.Skip(building.InstanceModel.CitizenSlots.Count))
        {
            var slot = new CitizenSlotSimulationModel { Model = { Id = Guid.NewGuid(), BuildingId = building.InstanceModel.Id, JobBaseId = slotData.JobId, AssociatedJobId = Guid.NewGuid() } };
            JobsSController.CreateJob(slot.Model.AssociatedJobId.Value, slotData.JobId, building.InstanceModel.Id);
            ServerGameState.CitizenSlots[slot.Model.Id] = slot;
            building.InstanceModel.CitizenSlots.Add(slot.Model.Id);
        }
    }

    private static List<CitizenSlotModel> GetCitizenSlots(BuildingInstanceModel instance)
    {
        return instance.CitizenSlots.Select(id => ServerGameState.CitizenSlots[id].Model).ToList();
    }

    /// <summary>
    /// Takes the amount of the resource from the building's output resource storage (its resource
    /// storage, when it has no other), whole or not at all, and tells the players: the amount of it
    /// left there, or null. With SpawnEntityArgs, what was taken comes out as the resource's
    /// container entity, under the id and at the place given.
    /// </summary>
    public static int? TryDepleteOutputResourceStorage(DepleteOutputResourceStorageArgs args)
    {
        if ((args.Building.InstanceModel.OutputResourceStorageId ?? args.Building.InstanceModel.ResourceStorageId) is not { } storageId
            || !ServerGameState.TryGetInternalResourceStorage(storageId, out var storage) || args.Amount <= 0
            || InternalResourceStorageSController.DepleteResource(storage, args.ResourceId, args.Amount) is not { } update)
        {
            return null;
        }

        InternalResourceStorageServerService.Send_StorageChanged(update);
        if (args.SpawnEntityArgs is { } spawn && ConstructionResourcesDataBase.GetConstructionResourceOrNull(args.ResourceId)?.DefaultBaseGuid is { } baseId)
        {
            EntityServerManager.SpawnEntity(new SpawnEntityArgs { Id = spawn.NewEntityId, BaseId = baseId, WorldId = spawn.WorldId, Position = spawn.Position });
        }

        return storage.GetResourceAmount(args.ResourceId);
    }

    /// <summary>
    /// What the bucket holds goes into the building's resource storage, whole or not at all, and
    /// the bucket is emptied: the amount of the resource in the storage, or null.
    /// </summary>
    public static int? TryDepositBucketIntoStorage(ServerEntityModel bucket, BuildingSimulationModel building)
    {
        if (!bucket.TryGetBucketContentFromEntity(out string resourceId, out int amount) || building.InstanceModel.ResourceStorageId is not { } storageId
            || !ServerGameState.TryGetInternalResourceStorage(storageId, out var storage)
            || InternalResourceStorageSController.TryAddToStorage(storage, resourceId, amount) is not { } update)
        {
            return null;
        }

        InternalResourceStorageServerService.Send_StorageChanged(update);
        EntityServerManager.SetBucketContent(bucket, BucketEntityHelperShared.BucketContentType.Empty, "", 0);
        return storage.GetResourceAmount(resourceId);
    }

    /// <summary>
    /// The fuel item in the inventory's slot (the stack amount of it, or all) burns into the fuel
    /// source: each gives the source its fuel amount, and is spent.
    /// </summary>
    public static bool TryTurnItemIntoFuelForSource(TryTurnItemIntoFuelForSourceMessage message)
    {
        if (!ServerGameState.Sources.TryGetValue(message.SourceId, out var source) || source.Type != Models.SourceType.FuelSource
            || !ServerGameState.TryGetInventory(message.InventoryId, out var inventory) || inventory.InventorySlots.ElementAtOrDefault(message.SlotIndex) is not { } item
            || item.Id != message.ExpectedItemInstanceId || item.Data.Fuel is not { Amount: > 0 } fuel)
        {
            return false;
        }

        int amount = Math.Min(message.StackAmount ?? item.StackCount, item.StackCount);
        if (amount <= 0 || !SimpleInventoryServerManager.TryExpendItem(inventory.Id, item.Id, amount))
        {
            return false;
        }

        source.Value += fuel.Amount * amount;
        return true;
    }
}
