using ObteRa.EventBus;
using ObteRa.MessageModels.Gods;
using ObteRa.MessageModels.Gods.Worship;
using ObteRa.MessageModels.Inventories;
using ObteRa.Models.Quests.EventModels;
using ObteRa.ServerServices;
using ObteRa.SyncStrategies;
using Shared.Data;
using Shared.Helpers;
using Shared.Models.Gods;
using Shared.Models.Items;
using Shared.Models.Player;

namespace ObteRa.ServerManagers;

/// <summary>
/// The gods and their worship. What is offered at an altar (the items in its storage) or
/// sacrificed there (a citizen) is worship for the gods it belongs to: their experience, by which
/// they level up (a god with a level is discovered). An offering open at the altars whose items
/// are among those offered is made, as many times as they allow, and gives its worship points,
/// which buy worship unlocks (each unlocks its reward). A blessing or an ordinance unlocked is
/// applied on request: a player's blessing, the world's ordinance (on its stats).
/// </summary>
public static class GodsServerManager
{
    /// <summary>
    /// Who offers the items (the altar's storage) makes the offerings they meet; nothing happens
    /// when the storage holds nothing.
    /// </summary>
    public static void HandInOffering(Guid altarBuildingId, Guid? playerCharacterId)
    {
        if (!ServerGameState.TryGetBuilding(altarBuildingId, out var altar) || altar.InstanceModel.StorageInventoryId is not { } storageId
            || !ServerGameState.TryGetInventory(storageId, out var storage) || storage.IsEmpty())
        {
            return;
        }

        var items = storage.InventorySlots.OfType<ItemInstanceModel>().ToList();
        var offered = items.GroupBy(item => item.BaseDataId).ToDictionary(group => group.Key, group => group.Sum(item => item.StackCount));
        var worship = new Dictionary<string, float>();
        foreach (var item in items)
        {
            AddWorship(worship, item.Data.Worship.AssociatedGodId, item.Data.Worship.Value * item.StackCount);
        }

        SimpleInventoryServerManager.TryRemoveItems(new RemoveItemsFromInventoryMessage
        {
            InventoryId = storageId,
            RemoveItemsArgs = offered.Select(pair => new ItemAmount { ItemId = pair.Key, Amount = pair.Value }).ToArray(),
        });

        foreach (var (offeringId, repeats) in ServerGameState.CurrentOfferings.ToList())
        {
            var offering = OfferingDataBase.GetOfferingOrMissing(offeringId);
            int times = offering.RequirementType == OfferingRequirementType.Items && offering.RequirementAmount > 0 && offering.RequirementId != null
                ? offered.GetValueOrDefault(offering.RequirementId) / offering.RequirementAmount
                : 0;
            ServerGameState.CurrentOfferings[offeringId] = repeats + times;
            ServerGameState.WorshipPoints += times * offering.WorshipRewardAmount;
        }

        CreditWorship(worship, offered, null, playerCharacterId);
        OnItemsOfferedEvent.Send(offered, playerCharacterId);
    }

    /// <summary>
    /// The citizen leaves the game (its slot and town, everyone told) for the gods: each but Minerva has the game's base worship of a
    /// sacrifice, and the god of each job it learned that job's worship for each level above the
    /// first.
    /// </summary>
    public static void SacrificeCitizen(Guid citizenId, Guid? playerCharacterId)
    {
        if (!ServerGameState.TryGetCitizen(citizenId, out var citizen))
        {
            return;
        }

        var worship = new Dictionary<string, float>();
        foreach (var god in GodsDataBase.GetAllGods().Where(god => god.Id != "minerva"))
        {
            AddWorship(worship, god.Id, ServerGameState.Config.BaseCitizenSacrificeWorship);
        }

        foreach (var (jobId, progress) in citizen.JobExperience)
        {
            if (JobDataBase.GetJobOrNull(jobId) is { } job)
            {
                AddWorship(worship, job.AssociatedGodId, job.WorshipPerLevel * (progress.Level - 1));
            }
        }

        CitizenServerManager.RemoveCitizen(citizenId, Shared.Models.Citizens.CitizenDeathType.Sacrificed);
        CreditWorship(worship, null, citizenId, playerCharacterId);
    }

    /// <summary>
    /// A worship unlock is bought once, for its cost in worship points, when it is not locked, the
    /// unlock it follows is bought and its god has had the points its tier asks spent on it; its
    /// reward is unlocked.
    /// </summary>
    public static bool TryBuyWorshipUnlock(string worshipUnlockId, Guid? playerCharacterId)
    {
        if (!WorshipUnlocksDataBase.TryGetWorshipUnlock(worshipUnlockId, out var unlock) || unlock.Locked
            || ServerGameState.AcquiredWorshipUnlocks.Contains(unlock.Id) || ServerGameState.WorshipPoints < unlock.WorshipPointCost
            || unlock.RequiredId != null && !ServerGameState.AcquiredWorshipUnlocks.Contains(unlock.RequiredId)
            || !ServerGameState.GodProgression.TryGetValue(unlock.GodId, out var progression)
            || progression.TotalWorshipPoints < WorshipUnlocksHelper.RequiredPointsAmountPerTier[unlock.TierRow])
        {
            return false;
        }

        ServerGameState.WorshipPoints -= unlock.WorshipPointCost;
        progression.TotalWorshipPoints += unlock.WorshipPointCost;
        ServerGameState.AcquiredWorshipUnlocks.Add(unlock.Id);
        GodsServerService.Send_WorshipUnlockWasBought(new WorshipUnlockWasBoughtMessage { WorshipUnlockId = unlock.Id, NewWorshipCurrencyAmount = ServerGameState.WorshipPoints });
        if (unlock.RewardId != null)
        {
            RewardsServerManager.UnlockReward(unlock.RewardId, playerCharacterId, SyncStrategy.Everyone());
        }

        return true;
    }

    /// <summary>
    /// A blessing unlocked; everyone is told the blessings there are.
    /// </summary>
    public static void UnlockBlessing(string blessingId, bool sendToNetwork)
    {
        if (ServerGameState.UnlockedBlessings.Add(blessingId) && sendToNetwork)
        {
            GodsServerService.Send_UpdateUnlockedBlessings(new UpdateUnlockedBlessingsMessage { UnlockedBlessingIds = ServerGameState.UnlockedBlessings.ToArray() });
        }
    }

    /// <summary>
    /// The character takes an unlocked blessing it does not have yet.
    /// </summary>
    public static bool TryApplyBlessing(PlayerCharacterModel character, string blessingId)
    {
        if (!ServerGameState.UnlockedBlessings.Contains(blessingId) || character.CurrentBlessing == blessingId)
        {
            return false;
        }

        character.CurrentBlessing = blessingId;
        GodsServerService.Send_UpdatePlayerCurrentBlessing(new UpdatePlayerCurrentBlessingMessage { PlayerCharacterId = character.EntityId, BlessingId = blessingId });
        return true;
    }

    /// <summary>
    /// An unlocked ordinance not in force replaces the one that is, and the world's stats follow.
    /// </summary>
    public static bool TryApplyOrdinance(string ordinanceId)
    {
        if (!ServerGameState.UnlockedOrdinances.Contains(ordinanceId) || ServerGameState.CurrentOrdinance == ordinanceId)
        {
            return false;
        }

        ServerGameState.CurrentOrdinance = ordinanceId;
        GodsServerService.Send_ApplyOrdinance(new ApplyOrdinanceMessage { OrdinanceId = ordinanceId });
        RewardsServerManager.RecalculateWorldStats(true);
        return true;
    }

    /// <summary>
    /// Each god has its progression, and each offering of the data is open, in a game made or
    /// loaded (from a save that lacked them).
    /// </summary>
    [EventBus("servergamestate-loaded", true, "server-bus")]
    private static void OnServerGameStateLoaded(GameDescription gameDescription)
    {
        foreach (var god in GodsDataBase.GetAllGods())
        {
            ServerGameState.GodProgression.TryAdd(god.Id, new GodProgression(god.Id));
        }

        foreach (var offeringId in OfferingDataBase.OfferingDataMap.Keys)
        {
            ServerGameState.CurrentOfferings.TryAdd(offeringId, 0);
        }
    }

    /// <summary>
    /// The amount to the god (to every god when the god is "*all*").
    /// </summary>
    private static void AddWorship(Dictionary<string, float> worship, string? godId, float amount)
    {
        if (amount == 0 || string.IsNullOrEmpty(godId))
        {
            return;
        }

        IEnumerable<string> godIds = godId == "*all*" ? GodsDataBase.DataMap.Keys : [godId];
        foreach (var id in godIds)
        {
            worship[id] = worship.GetValueOrDefault(id) + amount;
        }
    }

    /// <summary>
    /// The gods gain the worship as experience, levelling up as it reaches what each level asks;
    /// everyone is told the gods' progression, the offerings and the worship points. A god
    /// discovered and the levels gained are quest events (and may open world quests).
    /// </summary>
    private static void CreditWorship(Dictionary<string, float> worship, Dictionary<string, int>? offered, Guid? sacrificedCitizenId, Guid? playerCharacterId)
    {
        var deltas = new Dictionary<string, GodProgressionDelta>();
        foreach (var (godId, experience) in worship)
        {
            if (!ServerGameState.GodProgression.TryGetValue(godId, out var progression))
            {
                continue;
            }

            var delta = deltas[godId] = new GodProgressionDelta { DeltaExperience = experience };
            progression.CurrentExperience += experience;
            for (float needed; progression.CurrentExperience >= (needed = progression.ExperienceRequiredToLevelUp(progression.Level));)
            {
                progression.CurrentExperience -= needed;
                progression.Level++;
                delta.DeltaLevels++;
            }
        }

        GodsServerService.Send_GodProgressionChanged(new GodProgressionChangedMessage
        {
            WorshipPoints = ServerGameState.WorshipPoints,
            DeltaWorship = deltas,
            GodProgression = ServerGameState.GodProgression,
            OfferedItemAmounts = offered ?? new(),
            SacrificedCitizenId = sacrificedCitizenId,
            OfferingPlayerId = playerCharacterId,
        });
        GodsServerService.Send_UpdateCurrentOfferings(new UpdateCurrentOfferingsMessage { Offerings = ServerGameState.CurrentOfferings });
        GodsServerService.Send_UpdateCurrentWorship(new UpdateCurrentWorshipMessage { Worship = ServerGameState.WorshipPoints });

        foreach (var (godId, delta) in deltas.Where(pair => pair.Value.DeltaLevels > 0))
        {
            if (ServerGameState.GodProgression[godId].Level == delta.DeltaLevels)
            {
                OnGodDiscoveredEvent.Send(godId, playerCharacterId);
            }
        }

        if (deltas.Values.Any(delta => delta.DeltaLevels > 0))
        {
            QuestsServerManager.CheckAndAddAvailableWorldQuests(true);
        }
    }
}
