using ObteRa.Database;
using ObteRa.Helpers;
using ObteRa.MessageModels.Citizens;
using ObteRa.Models.Citizen;
using ObteRa.Server;
using ObteRa.SyncStrategies;
using Shared.Data;
using Shared.Entity;
using Shared.Models.Auras;
using Shared.Models.Citizens;

namespace ObteRa.ServerManagers;

/// <summary>
/// Changes to the town citizens, told to the players.
/// </summary>
public static class CitizenServerManager
{
    public static void SetCitizenStatusAndSendUpdate(Guid citizenId, CitizenStatus status)
    {
        if (!ServerGameState.TryGetCitizen(citizenId, out var citizen))
        {
            return;
        }

        citizen.Status = status;
        SendCitizenUpdate(citizen);
    }

    /// <summary>
    /// Those who listen to the citizen are told of its change.
    /// </summary>
    public static void SendCitizenUpdate(CitizenModel citizen)
    {
        var message = new UpdateCitizensChangedMessage();
        message.Updates.Add(UpdateCitizenMessage.FromCitizenModel(citizen));
        foreach (var peer in ServerRunState.CitizensPlayerListeners.GetValueOrDefault(citizen.Id) ?? [])
        {
            BaseServer.Instance.SendHostMessageToPeer("citizens-update-citizen", message, peer);
        }
    }

    /// <summary>
    /// A new citizen of the kind (not in the game state yet), with its kind's stats; null when the
    /// kind is unknown.
    /// </summary>
    public static CitizenModel? CreateCitizen(string citizenBaseId, Guid id)
    {
        if (!CitizenDataBase.TryCreateCitizenModel(citizenBaseId, id, out var citizen))
        {
            return null;
        }

        citizen.CitizenStats.SetBaseStats(CitizenDataBase.GetCitizenOrMissing(citizenBaseId).DefaultStats, []);
        return citizen;
    }

    /// <summary>
    /// The citizen is gone, out of its slot and its town, its entity out of the world (dead, if a
    /// death is given); everyone is told.
    /// </summary>
    public static void RemoveCitizen(Guid citizenId, CitizenDeathType? deathType)
    {
        if (!ServerGameState.Citizens.Remove(citizenId, out var citizen))
        {
            return;
        }

        TownsServerManager.SetCitizenSlot(citizen, null);
        TownsServerManager.GetTownOfCitizen(citizenId)?.Model.CitizenIds.Remove(citizenId);
        ServerRunState.CitizenSimulationControllers.Remove(citizenId);
        ServerRunState.CitizensPlayerListeners.Remove(citizenId);
        EntityServerManager.RemoveEntity(citizen.EntityId, new EntityRemoveInfo { RemoveType = EntityRemoveType.Killed });
        BaseServer.Instance.SendHostMessage("citizens-remove-overview-citizen", new RemoveCitizenMessage { Id = citizenId, DeathType = deathType }, SyncStrategy.SendToAll);
    }

    /// <summary>
    /// The citizen has the aura from now on, with the stats it adds.
    /// </summary>
    public static bool TryApplyAura(CitizenModel citizen, string auraId)
    {
        if (CitizenAuraDatabase.GetAuraOrNull(auraId) is not { } aura)
        {
            return false;
        }

        var model = new CitizenAuraModel { DataId = aura.Id, Type = aura.Type, Stats = aura.StatsToAdd, Duration = aura.Duration };
        citizen.Auras.Add(model);
        citizen.CitizenStats.AddAuraStats(Guid.NewGuid(), model);
        return true;
    }

    /// <summary>
    /// The citizen is given the amount of the item in the inventory's slot, which is spent: it
    /// hates what its background hates (a bad gift), loves what its background names (a lovely
    /// one, gaining the loyalty its background gives for each) and takes the rest as ok; what it
    /// can eat feeds it, a buff the item gives it is put on it, and a job it levels up ("*all*": each
    /// it learned) goes up.
    /// Null when the citizen, the item or the amount is not there.
    /// </summary>
    public static CitizenItemGiftResult? TryGiveGift(GiveCitizenGiftRequest request)
    {
        if (!ServerGameState.TryGetCitizen(request.CitizenId, out var citizen) || !ServerGameState.TryGetInventory(request.SourceInventoryId, out var inventory)
            || inventory.InventorySlots.ElementAtOrDefault(request.TargetSlotIndex) is not { } item || request.RemoveAmount <= 0
            || !SimpleInventoryServerManager.TryExpendItem(inventory.Id, request.TargetSlotIndex, request.RemoveAmount))
        {
            return null;
        }

        int amount = request.RemoveAmount;
        var background = CitizenBackgroundDataBase.GetCitizenBackgroundOrMissing(citizen.CharacterBackground);
        var result = new CitizenItemGiftResult { Result = CitizenGiftResult.Ok, NewHunger = citizen.CurrentHunger };
        if (background.HateItemIds.Contains(item.BaseDataId))
        {
            result.Result = CitizenGiftResult.Bad;
        }
        else if (background.SpecialGoodItemIdsAndValues.TryGetValue(item.BaseDataId, out float loyalty))
        {
            (result.Result, result.LoyaltyGain) = (CitizenGiftResult.Lovely, loyalty * amount);
        }

        if (item.Data.CitizenConsumable is { } consumable)
        {
            result.NewHunger = Math.Max(0, citizen.CurrentHunger - (consumable.FoodAmount ?? 0) * amount);
            if (consumable.CitizenAuraId != null && TryApplyAura(citizen, consumable.CitizenAuraId))
            {
                result.NewCitizenBuff = consumable.CitizenAuraId;
            }

            if (consumable.JobLevelUp is var (jobId, levels))
            {
                foreach (string job in jobId == "*all*" ? citizen.JobExperience.Keys.ToArray() : [jobId])
                {
                    var progress = citizen.JobExperience.TryGetValue(job, out var known) ? known : citizen.JobExperience[job] = new JobProgress();
                    progress.Level += levels * amount;
                    result.JobLevelUp = (job, progress.Level);
                }
            }
        }

        citizen.Loyalty += result.LoyaltyGain;
        citizen.CurrentHunger = result.NewHunger;
        SendCitizenUpdate(citizen);
        return result;
    }
}
