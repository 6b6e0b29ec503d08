using ObteRa.MessageModels.Buildings;
using ObteRa.MessageModels.Citizens;
using ObteRa.Models.Buildings;
using ObteRa.Server;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;
using Shared.Data.Decorations;
using Shared.Helpers;
using Shared.Models.Stats;

namespace ObteRa.ServerControllers;

/// <summary>
/// The game state's buildings: the decorations in their reach (which give them appeal and give the
/// citizens of their slots stats), and their removal with all that belongs to them.
/// </summary>
public static class BuildingsSController
{
    /// <summary>
    /// A game state is about to be set up: what the buildings counted of the decorations of the
    /// last one is forgotten (the decorations register again once they are loaded).
    /// </summary>
    public static void BeforeWorldGameStateLoaded()
    {
        foreach (var building in ServerGameState.Buildings.Values)
        {
            building.Decorations.Clear();
            building.CitizenStats = new CitizenStats { Stats = new() };
        }
    }

    /// <summary>
    /// Once the worlds are set up, the citizens of each building's slots are its citizens again.
    /// </summary>
    public static void AfterWorldGameStateLoaded()
    {
        foreach (var building in ServerGameState.Buildings.Values)
        {
            foreach (Guid slotId in building.InstanceModel.CitizenSlots)
            {
                if (ServerGameState.CitizenSlots.TryGetValue(slotId, out var slot) && slot.Model.CitizenId is { } citizenId
                    && ServerGameState.Citizens.TryGetValue(citizenId, out var citizen))
                {
                    citizen.HomeBuildingId = building.InstanceModel.Id;
                    citizen.CitizenSlotId = slotId;
                }
            }
        }
    }

    /// <summary>
    /// The decoration reaches the building; unless skipped, its appeal and its citizens' stats are
    /// worked out again and sent.
    /// </summary>
    public static void RegisterDecoration(BuildingInstanceModel building, DecorationData decoration, Guid decorationId, bool skipUpdates)
    {
        if (!ServerGameState.TryGetBuilding(building.Id, out var model))
        {
            return;
        }

        model.Decorations[decorationId] = decoration;
        if (decoration.CitizenStatBonuses != null)
        {
            model.CitizenStats.AddAuraStats(decorationId, decoration.CitizenStatBonuses, StatModifierType.Decoration);
        }

        if (!skipUpdates)
        {
            UpdateSendBuildingAppeal(building);
            UpdateCitizenSlotsStatsAndSendUpdates(building);
        }
    }

    public static void UnregisterDecoration(BuildingInstanceModel building, Guid decorationId, bool skipUpdates)
    {
        if (!ServerGameState.TryGetBuilding(building.Id, out var model) || !model.Decorations.Remove(decorationId))
        {
            return;
        }

        foreach (Stat stat in model.CitizenStats.Stats.Values)
        {
            stat.RemoveStatModifier(decorationId);
        }

        if (!skipUpdates)
        {
            UpdateSendBuildingAppeal(building);
            UpdateCitizenSlotsStatsAndSendUpdates(building);
        }
    }

    /// <summary>
    /// The building's appeal, sent to everyone: what the decorations in its reach give, up to the
    /// most its kind may have (with the world's modifier); none for a kind without appeal.
    /// </summary>
    public static void UpdateSendBuildingAppeal(BuildingInstanceModel building)
    {
        if (!ServerGameState.TryGetBuilding(building.Id, out var model))
        {
            return;
        }

        float? maxAppeal = BuildingAppealHelper.GetMaxAppealForBuilding(building.BuildingDataId, ServerRunState.WorldStats.Get(WorldStatId.WorldStats_MaxBuildingAppealModifier));
        building.CalculatedAppeal = maxAppeal is { } max ? Math.Min(model.Decorations.Values.Sum(decoration => decoration.BuildingAppeal), max) : 0;
        BaseServer.Instance.SendHostMessage("buildings-update-buildings-appeal",
            new UpdateBuildingAppealMessage { BuildingId = building.Id, CalculatedAppeal = building.CalculatedAppeal }, SyncStrategy.SendToAll);
    }

    /// <summary>
    /// The citizens of the building's slots take the stats that the decorations in its reach give,
    /// in place of those the decorations gave them before, and everyone is told.
    /// </summary>
    public static void UpdateCitizenSlotsStatsAndSendUpdates(BuildingInstanceModel building)
    {
        if (!ServerGameState.TryGetBuilding(building.Id, out var model))
        {
            return;
        }

        var message = new UpdateCitizensChangedMessage();
        foreach (Guid slotId in building.CitizenSlots)
        {
            if (!ServerGameState.CitizenSlots.TryGetValue(slotId, out var slot) || slot.Model.CitizenId is not { } citizenId
                || !ServerGameState.Citizens.TryGetValue(citizenId, out var citizen))
            {
                continue;
            }

            foreach (Stat stat in citizen.CitizenStats.Stats.Values)
            {
                foreach (var (modifierId, modifier) in stat.Modifiers.ToArray())
                {
                    if (modifier.Type == StatModifierType.Decoration)
                    {
                        stat.RemoveStatModifier(modifierId);
                    }
                }
            }

            citizen.CitizenStats.AddBuildingStats(model.CitizenStats.Stats);
            message.Updates.Add(UpdateCitizenMessage.FromCitizenModel(citizen));
        }

        if (message.Updates.Count > 0)
        {
            BaseServer.Instance.SendHostMessage("citizens-update-citizen", message, SyncStrategy.SendToAll);
        }
    }

    /// <summary>
    /// Takes the building out of the game with all that belongs to it: its worlds, inventories,
    /// resource storages, citizen slots and their jobs. Its citizens lose their home and leave its
    /// town, its tiles are freed, and everyone is told; a town's core takes its town with it.
    /// </summary>
    public static void RemoveBuilding(Guid buildingId)
    {
        if (!ServerGameState.Buildings.Remove(buildingId, out var building))
        {
            return;
        }

        BuildingInstanceModel instance = building.InstanceModel;
        var message = new BuildingRemovedMessage { RemovedBuildingId = buildingId };
        foreach (Guid worldId in ServerGameState.Worlds.Values.Where(world => world.BuildingId == buildingId).Select(world => world.Id).ToList())
        {
            WorldSController.RemoveWorld(worldId, true);
            message.RemovedWorlds.Add(worldId);
        }

        foreach (Guid? inventoryId in new[] { instance.StorageInventoryId, instance.OutputInventoryId })
        {
            if (inventoryId is { } id && ServerGameState.Inventories.Remove(id))
            {
                message.RemovedInventories.Add(id);
            }
        }

        foreach (Guid? storageId in new[] { instance.ResourceStorageId, instance.OutputResourceStorageId })
        {
            if (storageId is { } id && ServerGameState.InternalResourceStorages.ContainsKey(id))
            {
                InternalResourceStorageSController.RemoveStorage(id);
                message.RemovedInternalResourceStorages.Add(id);
            }
        }

        ServerGameState.Towns.TryGetValue(instance.TownId ?? Guid.Empty, out var town);
        town?.Model.BuildingIds.Remove(buildingId);
        foreach (Guid slotId in instance.CitizenSlots)
        {
            if (!ServerGameState.CitizenSlots.Remove(slotId, out var slot))
            {
                continue;
            }

            if (slot.Model.AssociatedJobId is { } jobId && ServerGameState.Jobs.ContainsKey(jobId))
            {
                JobsSController.RemoveJob(jobId);
                message.RemovedJobs.Add(jobId);
            }

            if (slot.Model.CitizenId is { } citizenId && ServerGameState.Citizens.TryGetValue(citizenId, out var citizen))
            {
                citizen.HomeBuildingId = null;
                citizen.CitizenSlotId = null;
                town?.Model.CitizenIds.Remove(citizenId);
                message.RemovedCitizenIds[citizenId] = citizen.Name;
            }
        }

        WorldTileServerManager.FillRectangle(instance.TileBounds, Shared.Models.WorldTile.GroundType.BiomeBaseGround, Shared.Models.WorldTile.StructureType.None);
        BaseServer.Instance.SendHostMessage("buildings-remove-building", message, SyncStrategy.SendToAll);
        if (town?.Model.TownCoreId == buildingId)
        {
            TownsServerManager.RemoveTown(town);
        }
    }
}
