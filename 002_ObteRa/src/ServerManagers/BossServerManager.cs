using ObteRa.Entities;
using ObteRa.Entities.ControllerSets.Chest;
using ObteRa.MessageModels.Bosses;
using ObteRa.Models.Boss;
using ObteRa.Server;
using ObteRa.SyncStrategies;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using Shared.Data;
using Shared.Entity;
using Shared.Helpers;

namespace ObteRa.ServerManagers;

/// <summary>
/// Boss fights: a boss spawned at its location starts one, its health told as it is hit; at its end,
/// the boss's loot chest where it fell, and its fights over.
/// </summary>
public static class BossServerManager
{
    /// <summary>
    /// Spawns the boss (the location's, unless one is named; a cheat's boss has no location) and
    /// starts its fight; everyone is told. Its health is its base health, and the health scaling
    /// (a percentage of it) more for each player past the first.
    /// </summary>
    public static BossFightModel? SpawnBoss(string? bossId, Guid? locationId, Vector3 position, Guid worldId)
    {
        bossId ??= ServerGameState.BossLocations.GetValueOrDefault(locationId ?? Guid.Empty)?.BossId;
        if (BossDataBase.GetBossOrNull(bossId) is not { } bossData)
        {
            ServerWarningHelper.Warning($"No boss {bossId} to spawn at location {locationId}");
            return null;
        }

        float maxHealth = bossData.BaseHealth * (1 + bossData.HealthScalingPerExtraPlayer / 100f * Math.Max(0, PlayerServerService.JoinedPlayers.Count - 1));
        ServerEntityModel? boss = EntityServerManager.SpawnEntity(new SpawnEntityArgs
        {
            Id = Guid.NewGuid(),
            BaseId = bossData.BossEntityBaseId,
            WorldId = worldId,
            Position = position,
            MaxHealth = maxHealth,
        });
        if (boss == null)
        {
            return null;
        }

        var fight = new BossFightModel
        {
            BossFightId = Guid.NewGuid(),
            BossId = bossData.Id,
            BossEntityId = boss.Id,
            BossFightLocationId = locationId,
            WorldId = worldId,
            CurrentHealth = maxHealth,
            MaxHealth = maxHealth,
            CurrentBossLocation = position.ToVector2(),
            BossDespawnMessage = bossData.DespawnMessage,
        };
        ServerRunState.BossFights[fight.BossFightId] = fight;
        BaseServer.Instance.SendHostMessage("boss-fight-update", new BossFightMessage { FightModel = fight }, SyncStrategy.SendToAll);
        return fight;
    }

    /// <summary>
    /// The places of the boss that are still undiscovered are discovered (as a quest finds them,
    /// not a player); everyone is told.
    /// </summary>
    public static void DiscoverBossLocation(string bossId)
    {
        foreach (var location in ServerGameState.BossLocations.Values)
        {
            if (location.BossId != bossId || location.LocationState != BossLocationState.Undiscovered)
            {
                continue;
            }

            location.LocationState = BossLocationState.Discovered;
            BaseServer.Instance.SendHostMessage("discover-boss-spawn-location",
                new DiscoverBossLocationMessage { Location = location, DiscoveredThroughObject = true }, SyncStrategy.SendToAll);
        }
    }

    /// <summary>
    /// The boss was hit: the fights whose health is the boss entity's own (the boss data's
    /// ManualHealthUpdates unset) take its health and place; everyone is told.
    /// </summary>
    public static void OnBossEntityDamaged(EntityWrapper boss)
    {
        foreach (BossFightModel fight in ServerRunState.BossFights.Values.Where(fight => fight.BossEntityId == boss.Id))
        {
            if (BossDataBase.GetBossOrNull(fight.BossId) is { ManualHealthUpdates: false })
            {
                fight.CurrentHealth = boss.Health;
                fight.CurrentBossLocation = boss.Position2;
                BaseServer.Instance.SendHostMessage("boss-update", new BossUpdateMessage
                {
                    BossFightId = fight.BossFightId, CurrentHealth = fight.CurrentHealth, MaxHealth = fight.MaxHealth, Position = fight.CurrentBossLocation,
                }, SyncStrategy.SendToAll);
            }
        }
    }

    /// <summary>
    /// The fights of the boss are won, and the places where they were fought beaten; everyone is told.
    /// </summary>
    public static void OnBossEntityKilled(Guid bossEntityId)
    {
        foreach (BossFightModel fight in ServerRunState.BossFights.Values.Where(fight => fight.BossEntityId == bossEntityId).ToArray())
        {
            ServerRunState.BossFights.Remove(fight.BossFightId);
            BaseServer.Instance.SendHostMessage("remove-boss-fight", new RemoveBossFightMessage { BossFightId = fight.BossFightId, Defeated = true }, SyncStrategy.SendToAll);
            if (ServerGameState.BossLocations.GetValueOrDefault(fight.BossFightLocationId ?? Guid.Empty) is { } location)
            {
                (location.LocationState, location.HasBeenBeatenOnce) = (BossLocationState.Defeated, true);
                BaseServer.Instance.SendHostMessage("boss-spawn-location", new BossLocationMessage { Location = location }, SyncStrategy.SendToAll);
            }
        }
    }

    /// <summary>
    /// A major loot chest in the boss's style, with what its drop table gives, where it stands; of the
    /// bosses of its entity (the cyclops and its eye share one), the one that names a drop table.
    /// </summary>
    public static void SpawnBossLootChestForBossEntity(Guid bossEntityId)
    {
        if (!ServerGameState.Entities.TryGetValue(bossEntityId, out var boss)
            || BossDataBase.DataMap.Values.FirstOrDefault(data => data.BossEntityBaseId == boss.BaseId && data.DropTableId != "") is not { } bossData)
        {
            return;
        }

        ServerChestController.SpawnLootChest(boss.Position, boss.WorldId, ServerChestController.LootableChestType.Major, bossData.ChestStyle, bossData.DropTableId);
    }
}
