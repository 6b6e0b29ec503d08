using ObteRa.Entities.ControllerSets.Chest;
using ObteRa.MessageModels.Bosses;
using ObteRa.Models.Boss;
using ObteRa.Server;
using ObteRa.SyncStrategies;
using Shared.Data;

namespace ObteRa.ServerManagers;

/// <summary>
/// The ends of boss fights: the boss's loot chest where it fell, and its fights over.
/// </summary>
public static class BossServerManager
{
    /// <summary>
    /// The fights of the boss are won; everyone is told.
    /// </summary>
    public static void OnBossEntityKilled(Guid bossEntityId)
    {
        foreach (BossFightModel fight in ServerRunState.BossFights.Values.Where(fight => fight.BossEntityId == bossEntityId).ToArray())
        {
            ServerRunState.BossFights.Remove(fight.BossFightId);
            BaseServer.Instance.SendHostMessage("remove-boss-fight", new RemoveBossFightMessage { BossFightId = fight.BossFightId, Defeated = true }, SyncStrategy.SendToAll);
        }
    }

    /// <summary>
    /// A major loot chest in the boss's style, with what its drop table gives, where it stands.
    /// </summary>
    public static void SpawnBossLootChestForBossEntity(Guid bossEntityId)
    {
        if (!ServerGameState.Entities.TryGetValue(bossEntityId, out var boss)
            || BossDataBase.DataMap.Values.FirstOrDefault(data => data.BossEntityBaseId == boss.BaseId) is not { } bossData)
        {
            return;
        }

        ServerChestController.SpawnLootChest(boss.Position, boss.WorldId, ServerChestController.LootableChestType.Major, bossData.ChestStyle, bossData.DropTableId);
    }
}
