using DorleZa.Shared.Helpers;
using ObteRa.Data.Citizens;
using ObteRa.MessageModels.Citizens;
using ObteRa.MessageModels.Towns;
using ObteRa.Models.Buildings;
using ObteRa.Models.Citizen;
using ObteRa.Models.Town;
using ObteRa.Server;
using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using ObteRa.SimulationModels;
using ObteRa.SyncStrategies;
using ObteRa.Toolkit;
using Shared.Entity;
using Shared.Models.Buildings;

namespace ObteRa.ServerManagers;

public static class TownsServerManager
{
    /// <summary>
    /// The tiles a town takes in around its buildings: as far as the core of a new town must keep
    /// from a town (the client's town distance for the constructions that start one).
    /// </summary>
    public const int TownBorder = 64;

    /// <summary>
    /// The town's material storages; buildings missing from the game state are left out.
    /// </summary>
    public static HashSet<Guid> GetAllMaterialStoragesForTown(TownModel town)
    {
        var result = new HashSet<Guid>();
        foreach (Guid buildingId in town.BuildingIds)
        {
            if (ServerGameState.Buildings.TryGetValue(buildingId, out var building) && building.InstanceModel.BuildingTypeId == "material_storage")
            {
                result.Add(buildingId);
            }
        }

        return result;
    }

    /// <summary>
    /// The building joins its town, whose bounds take it in; a building that starts a town (the
    /// town core) founds it when it is not there yet, with a town's name drawn at random, as its
    /// core. The players are told.
    /// </summary>
    public static void AddBuilding(Guid townId, BuildingInstanceModel building, BuildingData data)
    {
        Rectangle bounds = building.TileBounds;
        bounds.Inflate(TownBorder, TownBorder);
        if (ServerGameState.Towns.TryGetValue(townId, out var town))
        {
            town.Model.BuildingIds.Add(building.Id);
            town.Model.TileBounds = Rectangle.Union(town.Model.TileBounds, bounds);
            BaseServer.Instance.SendHostMessage("town-buildings-updated", new TownUpdatedMessage { Town = town.Model }, SyncStrategy.SendToAll);
        }
        else if (data.CanStartTown)
        {
            town = new TownSimulationModel { Model = { Id = townId, Name = CitizenNameServerManager.GetRandomName("town").Id!, IconId = data.IconId, TileBounds = bounds, TownCoreId = building.Id, BuildingIds = [building.Id] } };
            ServerGameState.Towns[townId] = town;
            BaseServer.Instance.SendHostMessage("town-created", new TownCreatedMessage { Town = town.Model }, SyncStrategy.SendToAll);
        }
    }

    /// <summary>
    /// The town is gone (its core was removed): its buildings left belong to no town, no one hears
    /// of it any more, and the players are told.
    /// </summary>
    public static void RemoveTown(TownSimulationModel town)
    {
        ServerGameState.Towns.Remove(town.Model.Id);
        ServerRunState.TownPlayerListeners.Remove(town.Model.Id);
        foreach (Guid buildingId in town.Model.BuildingIds)
        {
            if (ServerGameState.Buildings.TryGetValue(buildingId, out var building))
            {
                building.InstanceModel.TownId = null;
            }
        }

        BaseServer.Instance.SendHostMessage("town-removed", new TownRemovedMessage { TownId = town.Model.Id }, SyncStrategy.SendToAll);
    }

    /// <summary>
    /// The town whose middle is nearest the position (in the world outside), or null when there is
    /// none.
    /// </summary>
    public static TownSimulationModel? GetClosestTown(Vector2 position)
    {
        return ServerGameState.Towns.Values.MinBy(town => Vector2.Distance(town.Model.TileBounds.Center.ToVector2() * FarmGame.WORLD_TILE_SIZE, position));
    }

    public static TownSimulationModel? GetTownOfCitizen(Guid citizenId)
    {
        return ServerGameState.Towns.Values.FirstOrDefault(town => town.Model.CitizenIds.Contains(citizenId));
    }

    /// <summary>
    /// The citizen joins the town, in no slot yet: everyone is told, and those who look at the town
    /// see it. A citizen with no entity yet has one come into the world below the town's core, its
    /// controller given the citizen's id, name and job.
    /// </summary>
    public static void AddCitizen(TownSimulationModel town, CitizenModel citizen)
    {
        ServerGameState.Citizens[citizen.Id] = citizen;
        town.Model.CitizenIds.Add(citizen.Id);
        if (!ServerGameState.Entities.ContainsKey(citizen.EntityId) && ServerRunState.OutsideWorld is { } outside
            && ServerGameState.Buildings.TryGetValue(town.Model.TownCoreId, out var core))
        {
            Rectangle bounds = core.InstanceModel.TileBounds;
            citizen.SpawnPosition = (TileBoundsHelper.GetCenteredPositionFromTileBounds(bounds) + new Vector2(0, bounds.Height * FarmGame.WORLD_TILE_SIZE)).ToVector3Xy();
            (citizen.EntityId, citizen.SpawnWorldId, citizen.CurrentWorldId) = (Guid.NewGuid(), outside.Id, outside.Id);
            EntityServerManager.SpawnEntity(new SpawnEntityArgs
            {
                Id = citizen.EntityId, BaseId = citizen.BaseEntityGuid, WorldId = outside.Id, Position = citizen.SpawnPosition, EntityType = EntityType.Friendly,
                Parameters = new() { ["citizen_id"] = citizen.Id.ToString(), ["citizen_name"] = citizen.Name.Id ?? "", ["citizen_job"] = citizen.CurrentJob ?? "" },
            });
        }

        BaseServer.Instance.SendHostMessage("citizens-create-overview-citizen-for-town",
            new CreateOverviewCitizenForTownMessage { TownId = town.Model.Id, CitizenOverviewData = CitizenOverviewData.FromCitizenData(citizen) }, SyncStrategy.SendToAll);
        SendTownOverviewUpdate(town.Model.Id, new() { [citizen.Id] = CitizenTownOverviewData.FromCitizenModel(citizen) });
    }

    /// <summary>
    /// The citizen leaves its town (and its slot there) for another, where it is in no slot yet;
    /// everyone is told it left the one, and joined the other.
    /// </summary>
    public static bool TrySwitchCitizenTown(Guid citizenId, Guid sourceTownId, Guid targetTownId)
    {
        if (sourceTownId == targetTownId || !ServerGameState.TryGetCitizen(citizenId, out var citizen) || !ServerGameState.TryGetTown(sourceTownId, out var source)
            || !ServerGameState.TryGetTown(targetTownId, out var target) || !source.Model.CitizenIds.Remove(citizenId))
        {
            return false;
        }

        SetCitizenSlot(citizen, null);
        BaseServer.Instance.SendHostMessage("town-remove-citizen-from-town", new RemoveCitizenFromTownMessage { TownId = sourceTownId, CitizenId = citizenId }, SyncStrategy.SendToAll);
        AddCitizen(target, citizen);
        return true;
    }

    /// <summary>
    /// A citizen of the town of the slot's building takes the free slot (leaving the one it had);
    /// its home is that building and its job the slot's.
    /// </summary>
    public static bool TryAssignCitizenToSlot(Guid citizenId, Guid slotId, Guid buildingId)
    {
        if (!TryGetSlotOfTown(slotId, buildingId, out var slot, out var town) || slot.Model.CitizenId != null || !town.Model.CitizenIds.Contains(citizenId)
            || !ServerGameState.TryGetCitizen(citizenId, out var citizen))
        {
            return false;
        }

        SetCitizenSlot(citizen, slot);
        SendAssignmentsChange(town, citizen);
        return true;
    }

    /// <summary>
    /// The citizen leaves the slot it has: it has no home and no job.
    /// </summary>
    public static bool TryUnassignCitizenFromSlot(Guid citizenId, Guid slotId, Guid buildingId)
    {
        if (!TryGetSlotOfTown(slotId, buildingId, out var slot, out var town) || slot.Model.CitizenId != citizenId || !ServerGameState.TryGetCitizen(citizenId, out var citizen))
        {
            return false;
        }

        SetCitizenSlot(citizen, null);
        SendAssignmentsChange(town, citizen);
        return true;
    }

    /// <summary>
    /// The citizen of the source slot takes the target slot of the same town, and the citizen
    /// there, if any, the source slot.
    /// </summary>
    public static bool TrySwitchCitizenSlots(SwitchCitizenSlotsMessage message)
    {
        if (!TryGetSlotOfTown(message.SourceCitizenSlotId, message.SourceCitizenSlotBuildingId, out var source, out var town)
            || !TryGetSlotOfTown(message.TargetSlotId, message.TargetSlotBuildingId, out var target, out var targetTown) || town != targetTown
            || source.Model.CitizenId != message.SourceCitizenId || !ServerGameState.TryGetCitizen(message.SourceCitizenId, out var citizen))
        {
            return false;
        }

        CitizenModel? other = target.Model.CitizenId is { } otherId ? ServerGameState.Citizens.GetValueOrDefault(otherId) : null;
        SetCitizenSlot(citizen, target);
        if (other != null)
        {
            SetCitizenSlot(other, source);
        }

        SendAssignmentsChange(town, citizen, other);
        return true;
    }

    /// <summary>
    /// The citizen takes the slot (or none), out of the one it had: its home is the slot's
    /// building, its job the slot's (and the job's citizen it, told to the job's listeners); with
    /// none, it has neither.
    /// </summary>
    public static void SetCitizenSlot(CitizenModel citizen, CitizenSlotSimulationModel? slot)
    {
        if (citizen.CitizenSlotId is { } oldId && ServerGameState.CitizenSlots.TryGetValue(oldId, out var old) && old.Model.CitizenId == citizen.Id)
        {
            SetSlotCitizen(old, null);
        }

        (citizen.CitizenSlotId, citizen.HomeBuildingId, citizen.CurrentJob) = (slot?.Model.Id, slot?.Model.BuildingId, slot?.Model.JobBaseId);
        if (citizen.CurrentJob is { } job)
        {
            citizen.JobExperience.TryAdd(job, new JobProgress());
        }

        if (slot != null)
        {
            SetSlotCitizen(slot, citizen.Id);
        }
    }

    private static void SetSlotCitizen(CitizenSlotSimulationModel slot, Guid? citizenId)
    {
        slot.Model.CitizenId = citizenId;
        if (slot.Model.AssociatedJobId is { } jobId && ServerGameState.Jobs.TryGetValue(jobId, out var job))
        {
            job.CitizenId = citizenId;
            JobsServerService.Send_JobCitizenChanged(job);
        }
    }

    private static bool TryGetSlotOfTown(Guid slotId, Guid buildingId, out CitizenSlotSimulationModel slot, out TownSimulationModel town)
    {
        town = null!;
        return ServerGameState.TryGetCitizenSlot(slotId, out slot!) && slot.Model.BuildingId == buildingId && ServerGameState.TryGetBuilding(buildingId, out var building)
               && building.InstanceModel.TownId is { } townId && ServerGameState.TryGetTown(townId, out town!);
    }

    /// <summary>
    /// Everyone is told the citizens' slots and homes in the town, and those who listen to a
    /// citizen its change.
    /// </summary>
    private static void SendAssignmentsChange(TownSimulationModel town, params CitizenModel?[] citizens)
    {
        var updates = citizens.OfType<CitizenModel>().ToDictionary(citizen => citizen.Id, CitizenTownOverviewData.FromCitizenModel);
        BaseServer.Instance.SendHostMessage("citizens-assignments-change-for-town", new CitizenAssignmentsChangeForTownMessage { TownId = town.Model.Id, CitizenUpdates = updates },
            SyncStrategy.SendToAll);
        foreach (var citizen in citizens.OfType<CitizenModel>())
        {
            CitizenServerManager.SendCitizenUpdate(citizen);
        }
    }

    /// <summary>
    /// Those who look at the town are told of its citizens' changes (null: the citizen left).
    /// </summary>
    public static void SendTownOverviewUpdate(Guid townId, Dictionary<Guid, CitizenTownOverviewData?> citizenUpdates)
    {
        var message = new UpdateOverviewTowns { Updates = [new TownOverviewListeningData { TownId = townId, CitizenUpdates = citizenUpdates }] };
        foreach (var peer in ServerRunState.TownPlayerListeners.GetValueOrDefault(townId) ?? [])
        {
            BaseServer.Instance.SendHostMessageToPeer("town-overview-updates", message, peer);
        }
    }
}
