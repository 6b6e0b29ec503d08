/*
 * Creates wild citizens and moves them into towns. Wild citizens are stored through
 * WildCitizensSController, either built randomly from a tier or built by hand as one fixed
 * character. TrySendWildCitizenToClosestTown turns a wild citizen into a town citizen: it copies
 * the wild record onto a new generic citizen, clears every reference to the wild citizen, removes
 * its entity and notifies clients.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using ObteRa.Database;
using ObteRa.Helpers;
using ObteRa.MessageModels.Citizens.WildCitizens;
using ObteRa.Models.Citizen;
using ObteRa.Server;
using ObteRa.ServerControllers;
using ObteRa.SyncStrategies;
using Shared.Entity;
using Shared.Models.Citizens;
using Shared.Models.Stats;
using Shared.Text;

namespace ObteRa.ServerManagers;

public static class WildCitizensServerManager
{
    public static void OnWildCitizenKilled(Guid wildCitizenId)
    {
        WildCitizensSController.RemoveWildCitizen(wildCitizenId);
    }

    public static void GenerateWildCitizenForEntity(Guid entityId, CitizenTier tier, Guid wildCitizenId)
    {
        // The random citizen is tied to both the entity and the given citizen id, and is stored
        // under that same id.
        WildCitizenInstanceModel wildCitizen = RandomCitizenGenerator.GenerateRandomCitizen(tier, wildCitizenId, entityId);

        WildCitizensSController.AddWildCitizen(wildCitizenId, wildCitizen);
    }

    public static void CreateGaiusSolinus(Guid entityId, Guid wildCitizenId)
    {
        // Everything about this citizen is fixed except the experience in each job, which is drawn
        // at random between 0 and 100 at level 4 for each of the three jobs.
        CitizenAppearance appearance = new CitizenAppearance
        {
            Hair = 5,
            HairColor = 10,
            EyeColor = 7,
            BodyColor = 2,
            IsMale = true,
            ShoeColor = 0,
            Tunic = 0,
            TunicColor = 0,
            DisplayIds = ["cdd:armour:flamines", "cdd:shoes:flamines"]
        };

        WildCitizenInstanceModel gaiusSolinus = new WildCitizenInstanceModel
        {
            Name = new StringId("Citizens_Name_Solinus"),
            CitizenId = wildCitizenId,
            EntityId = entityId,
            CitizenAuras = new List<string>{"citizen_aura:buff:expertise"},
            JobExperience = new Dictionary<string, JobProgress>
            {
                {
                    "job:philosopher",
                    new JobProgress { Level = 4, Experience = RandomHelper.NextFloat(ServerGlobals.Random, 0, 100) }
                },
                {
                    "job:merchant",
                    new JobProgress { Level = 4, Experience = RandomHelper.NextFloat(ServerGlobals.Random, 0, 100) }
                },
                {
                    "job:sculptor",
                    new JobProgress { Level = 4, Experience = RandomHelper.NextFloat(ServerGlobals.Random, 0, 100) }
                },
            },
            CitizenStats = new CitizenStats(),
            Appearance = appearance,
            CharacterBackground = "Researcher"
        };
        
        // The base stats come from the "citizen:generic" defaults, with variance from
        // RandomCitizenGenerator.GetStatsBaseVariance(7) applied, so two calls can give different
        // stats.
        var genericData = CitizenDataBase.GetCitizenOrMissing("citizen:generic");
        gaiusSolinus.CitizenStats.SetBaseStats(genericData.DefaultStats, RandomCitizenGenerator.GetStatsBaseVariance(7));
        
        WildCitizensSController.AddWildCitizen(wildCitizenId, gaiusSolinus);
    }

    /// <summary>
    /// The wild citizen joins the town nearest its entity as a generic citizen with all it would
    /// bring (its name, looks, background, stats, auras and jobs); its entity and record go, a
    /// dungeon room keeps it gone, and everyone is told.
    /// </summary>
    public static bool TrySendWildCitizenToClosestTown(Guid entityId, Guid wildCitizenId)
    {
        // The checks run in order and stop at the first failure. The citizen is created last, so
        // no new citizen exists unless the wild record, the entity and a town were all found.
        if (!ServerGameState.WildCitizens.TryGetValue(wildCitizenId, out var wild) || !ServerGameState.TryGetServerEntity(entityId, out var entity)
            || TownsServerManager.GetClosestTown(entity.Position.ToVector2()) is not { } town
            || CitizenServerManager.CreateCitizen(RandomCitizenGenerator.GenericCitizenId, wildCitizenId) is not { } citizen)
        {
            return false;
        }

        (citizen.Name, citizen.Appearance, citizen.CharacterBackground, citizen.CharacterPersonality) = (wild.Name, wild.Appearance, wild.CharacterBackground, wild.CharacterPersonality);
        (citizen.LoyaltyLevel, citizen.JobExperience, citizen.CitizenStats) = (wild.LoyaltyLevel, wild.JobExperience, wild.CitizenStats);
        foreach (string auraId in wild.CitizenAuras)
        {
            CitizenServerManager.TryApplyAura(citizen, auraId);
        }

        // The wild record goes first, then any dungeon room slot still holding this id is reset to
        // default. The loop runs over a copy made with ToArray, so writing to the room's
        // collection does not disturb it, and the key itself stays in place.
        WildCitizensSController.RemoveWildCitizen(wildCitizenId);
        foreach (var room in ServerGameState.DungeonLocations.Values.SelectMany(location => location.Rooms.Values))
        {
            foreach (var (count, id) in room.WildCitizens?.ToArray() ?? [])
            {
                if (id == wildCitizenId)
                {
                    room.WildCitizens![count] = default;
                }
            }
        }

        // The entity is removed as Recruited, clients are told to drop the wild citizen, and only
        // then is the citizen added to the town.
        EntityServerManager.RemoveEntity(entityId, new EntityRemoveInfo { RemoveType = EntityRemoveType.Recruited });
        BaseServer.Instance.SendHostMessage("wild-citizens-remove-wild-citizen", new RemoveWildCitizenMessage { WildCitizenId = wildCitizenId }, SyncStrategy.SendToAll);
        TownsServerManager.AddCitizen(town, citizen);
        return true;
    }
}
