using ObteRa.EventBus;
using ObteRa.MessageModels.Inventories;
using ObteRa.MessageModels.Quests;
using ObteRa.Models.Player;
using ObteRa.Server;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;
using Shared.Data;
using Shared.Models.Items;

namespace ObteRa.ServerServices;

/// <summary>
/// Tells the players of the world's quests (everyone) and of a character's own quests (its
/// player only), and takes the players' requests to turn in or take up a quest (or, as a cheat,
/// to finish one).
/// </summary>
public static class QuestsServerService
{
    public static void SendAddWorldQuests(AddQuestsMessage msg)
    {
        BaseServer.Instance.SendHostMessage("quests-add-world-quests", msg, SyncStrategy.SendToAll);
    }

    public static void SendUpdateWorldQuests(UpdateQuestsMessage msg)
    {
        BaseServer.Instance.SendHostMessage("quests-update-world-quests", msg, SyncStrategy.SendToAll);
    }

    public static void SendAddPersonalQuests(ServerPlayerCharacter playerCharacter, AddQuestsMessage msg)
    {
        SendToPlayer(playerCharacter, "quests-add-personal-quests",
            new AddPersonalQuestsMessage { CharacterId = playerCharacter.Character.EntityId, AddQuestsMessage = msg });
    }

    public static void SendUpdatePersonalQuests(ServerPlayerCharacter playerCharacter, UpdateQuestsMessage msg)
    {
        SendToPlayer(playerCharacter, "quests-update-personal-quests",
            new UpdatePersonalQuestsMessage { CharacterId = playerCharacter.Character.EntityId, UpdateQuestsMessage = msg });
    }

    /// <summary>
    /// A character not joined (its player gone) is told nothing.
    /// </summary>
    private static void SendToPlayer(ServerPlayerCharacter playerCharacter, string key, object msg)
    {
        if (PlayerServerService.GetPlayerInfoFromJoinedPlayerId(playerCharacter.PlayerId) is var (_, joinedPlayer))
        {
            BaseServer.Instance.SendHostMessageToPeer(key, msg, joinedPlayer.Peer);
        }
    }

    [EventBus("quests-try-finish-quest")]
    public static void OnReceive_TryFinishQuest(FinishQuestMessage msg, EventBusArgs args)
    {
        QuestsServerManager.TryFinishQuest(msg, args);
    }

    /// <summary>
    /// The cheat: the quest is finished whatever its objectives, when cheats are on.
    /// </summary>
    [EventBus("quests-force-finish-quest")]
    public static void OnReceive_ForceFinishQuest(FinishQuestMessage msg, EventBusArgs args)
    {
        if (!ServerGameState.Config.CheatsEnabled)
            return;

        QuestsServerManager.TryFinishQuest(msg, args, true);
    }

    /// <summary>
    /// The player interacted with something a quest may ask for (the town core, the altar, ...).
    /// </summary>
    [EventBus("quests-player-objective-interaction-type")]
    public static void OnReceive_PlayerObjectiveInteractionType(PlayerObjectiveInteractionTypeMessage msg)
    {
        if (ServerGlobals.CurrentPlayerCharacter is { } player)
        {
            QuestsServerManager.OnPlayerEventReceived(player.Character.EntityId, msg);
        }
    }

    /// <summary>
    /// The player hands items in for a quest's objective (its own quest or the world's): they
    /// leave its inventory, or nothing happens when it has too few; then the quest is turned in
    /// when asked.
    /// </summary>
    [EventBus("quests-perform-hand-in")]
    public static void OnReceive_PerformHandIn(TryPerformHandInObjectiveMessage msg, EventBusArgs args)
    {
        if (ServerGlobals.CurrentPlayerCharacter is not { } player || msg.Amount <= 0 || !SimpleInventoryServerManager.TryRemoveItems(new RemoveItemsFromInventoryMessage
            {
                InventoryId = player.Character.CharacterInventoryModel.InventoryId,
                RemoveItemsArgs = [new ItemAmount { ItemId = msg.ItemId, Amount = msg.Amount }],
            }))
        {
            return;
        }

        QuestsServerManager.OnPlayerEventReceived(player.Character.EntityId, msg);
        QuestsServerManager.OnEventReceived(msg);
        if (msg.TryFinishQuest && QuestsDataBase.GetQuestOrNull(msg.QuestId) is { } quest)
        {
            QuestsServerManager.TryFinishQuest(new FinishQuestMessage { QuestId = msg.QuestId, Type = quest.QuestType }, args);
        }
    }

    [EventBus("quests-try-add-quest")]
    public static void OnReceive_TryAddNpcQuest(TryAddNpcQuestMessage msg)
    {
        QuestsServerManager.TryAddNpcQuest(msg.QuestId, true);
    }
}
