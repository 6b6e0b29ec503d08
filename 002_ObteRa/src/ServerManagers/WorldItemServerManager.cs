using DorleZa.Shared.Algorithms;
using DorleZa.Shared.Models;
using ObteRa.EventBus;
using ObteRa.MessageModels.WorldItems;
using ObteRa.Models.Items;
using ObteRa.Models.Quests.EventModels;
using ObteRa.Server;
using ObteRa.ServerControllers;
using ObteRa.SyncStrategies;
using Shared.Models.Items;
using static ObteRa.ServerManagers.SimpleInventoryServerManager;

namespace ObteRa.ServerManagers;

/// <summary>
/// The items lying in the worlds: dropped, looted (by the players that walk over them, or by
/// whoever sucks them in) and told to the players that have their place loaded.
/// </summary>
public static class WorldItemServerManager
{
    /// <summary>
    /// How near (in pixels) a player's character picks an item up.
    /// </summary>
    public const float PickUpRadius = 16;
    /// <summary>
    /// How long a dropped item keeps to its owner, and away from whoever dropped it.
    /// </summary>
    public static readonly TimeSpan PriorityTime = TimeSpan.FromSeconds(2);

    /// <summary>
    /// Puts the item instance (out of any inventory) in the world.
    /// </summary>
    public static ServerWorldItemModel SpawnWorldItem(ItemInstanceModel itemInstance, Vector3 position, Vector3 velocity, Guid worldId, int? ownerPlayer = null, int? antiPriority = null)
    {
        itemInstance.InventoryId = null;
        var item = new ServerWorldItemModel
        {
            WorldItemModel = new WorldItemModel
            {
                Id = Guid.NewGuid(),
                DataId = itemInstance.Data.Id,
                StackCount = itemInstance.StackCount,
                ItemInstanceId = itemInstance.Id,
                Position = position,
                Velocity = velocity,
            },
            WorldId = worldId,
            OwnerPlayerId = ownerPlayer,
            AntiPriorityPlayerId = antiPriority,
            DroppedAt = BaseServer.Instance.GameTime.TotalGameTime,
        };
        ServerGameState.WorldItems[item.WorldItemModel.Id] = item;
        AddToTree(item);
        Send("spawn-world-item", new SpawnWorldItemMessage { WorldItemModel = item.WorldItemModel }, item);
        return item;
    }

    /// <summary>
    /// A new instance of the item, put in the world.
    /// </summary>
    public static ServerWorldItemModel? SpawnNewItemAsWorldItem(string itemId, int amount, Vector3 position, Vector3 velocity, Guid worldId, string? auraId = null, int? ownerPlayer = null)
    {
        return ItemInstanceSController.CreateNewItemInstance(itemId, amount, Guid.NewGuid(), null, auraId) is { } itemInstance
            ? SpawnWorldItem(itemInstance, position, velocity, worldId, ownerPlayer)
            : null;
    }

    /// <summary>
    /// Loots what fits of the item into the inventory; an item looted whole leaves the world, one
    /// looted in part keeps the rest. The players are told who took it.
    /// </summary>
    public static TryLootWorldItemResult TryLootWorldItem(ServerWorldItemModel item, Guid lootingEntityId, Guid inventoryId, Guid? equipmentInventoryId = null)
    {
        WorldItemModel model = item.WorldItemModel;
        bool ammunition = model.ItemInstanceId is { } instanceId && ServerGameState.ItemInstances.TryGetValue(instanceId, out var instance)
            && instance.Data.Equippable?.EquipmentType == EquipmentType.Ammunition;
        TryLootWorldItemResult result = equipmentInventoryId is { } equipmentId && ammunition
            ? TryLootWorldItemArrowsIntoEquipment(model, lootingEntityId, inventoryId, equipmentId)
            : TryLootWorldItemIntoInventory(model, lootingEntityId, inventoryId);
        if (result == TryLootWorldItemResult.Failed)
        {
            return result;
        }

        model.StackCount = result == TryLootWorldItemResult.Full || model.ItemInstanceId is not { } id || !ServerGameState.ItemInstances.TryGetValue(id, out var rest)
            ? 0
            : rest.StackCount;
        if (model.StackCount == 0)
        {
            RemoveWorldItem(item);
        }

        Send("loot-world-item", new LootWorldItemMessage { WorldItemId = model.Id, LootingEntityId = lootingEntityId, StackCountRemaining = model.StackCount }, item);
        return result;
    }

    /// <summary>
    /// Each update: the items thrown out fall, bounce and slide to rest on flat ground as the
    /// client's WorldItemSystem moves them (WorldItemModel.Fall), and the players are told where
    /// each comes to rest; then the players' characters pick up the items they stand on (a quest
    /// event).
    /// </summary>
    public static void Update()
    {
        TimeSpan now = BaseServer.Instance.GameTime.TotalGameTime;
        float dt = (float)BaseServer.Instance.GameTime.ElapsedGameTime.TotalSeconds;
        foreach (ServerWorldItemModel item in ServerGameState.WorldItems.Values.Where(item => !item.WorldItemModel.InRest))
        {
            WorldItemModel model = item.WorldItemModel;
            float zDifference = model.Fall(0, dt);
            model.InRest = zDifference <= 0.05f && model.Velocity.LengthSquared() < 0.1f * 0.1f;
            if (item.TreeId >= 0 && ServerRunState.WorldToWorldItemTreeMap.TryGetValue(item.WorldId, out var itemTree))
            {
                itemTree.Update(item.TreeId, new RectangleF(new Vector2(model.Position.X, model.Position.Y)));
            }

            if (model.InRest)
            {
                Send("move-world-items", new MoveWorldItemsMessage { WorldItemModels = [(model.Id, model.Position)] }, item);
            }
        }

        foreach (var player in ServerRunState.LoggedInPlayerCharacters.Values)
        {
            var character = player.Character;
            if (!ServerRunState.WorldToWorldItemTreeMap.TryGetValue(character.WorldId, out var tree))
            {
                continue;
            }

            var position = new Vector2(character.Position.X, character.Position.Y);
            foreach (ServerWorldItemModel item in tree.QueryFast(new RectangleF(position - new Vector2(PickUpRadius), new Vector2(PickUpRadius * 2))).ToList())
            {
                bool prioritized = now - item.DroppedAt < PriorityTime;
                if (prioritized && (item.AntiPriorityPlayerId == player.PlayerId || item.OwnerPlayerId is { } owner && owner != player.PlayerId)
                    || Vector2.Distance(new Vector2(item.WorldItemModel.Position.X, item.WorldItemModel.Position.Y), position) > PickUpRadius)
                {
                    continue;
                }

                if (TryLootWorldItem(item, character.EntityId, character.CharacterInventoryModel.InventoryId, character.CharacterInventoryModel.EquipmentInventoryId) != TryLootWorldItemResult.Failed)
                {
                    OnPlayerInventoryChangedEvent.Send(player);
                }
            }
        }
    }

    /// <summary>
    /// The items lying in a place of a world (for the players that load it).
    /// </summary>
    public static IEnumerable<WorldItemModel> GetWorldItemsInArea(Guid worldId, RectangleF area)
    {
        return ServerRunState.WorldToWorldItemTreeMap.TryGetValue(worldId, out var tree)
            ? tree.QueryFast(area).ToList().Where(item => area.Contains(new Vector2(item.WorldItemModel.Position.X, item.WorldItemModel.Position.Y))).Select(item => item.WorldItemModel)
            : [];
    }

    public static void RemoveWorldItem(ServerWorldItemModel item)
    {
        ServerGameState.WorldItems.Remove(item.WorldItemModel.Id);
        if (item.TreeId >= 0 && ServerRunState.WorldToWorldItemTreeMap.TryGetValue(item.WorldId, out var tree))
        {
            tree.Remove(item.TreeId);
            item.TreeId = -1;
        }
    }

    /// <summary>
    /// Once a game is loaded, the items lying in its worlds are found by place again, and keep to
    /// no player (the game time and the players' ids start anew).
    /// </summary>
    [EventBus("servergamestate-loaded", true, "server-bus")]
    private static void OnServerGameStateLoaded(GameDescription gameDescription)
    {
        ServerRunState.WorldToWorldItemTreeMap.Clear();
        foreach (ServerWorldItemModel item in ServerGameState.WorldItems.Values)
        {
            item.OwnerPlayerId = item.AntiPriorityPlayerId = null;
            AddToTree(item);
        }
    }

    private static void AddToTree(ServerWorldItemModel item)
    {
        if (!ServerRunState.WorldToWorldItemTreeMap.TryGetValue(item.WorldId, out var tree))
        {
            ServerRunState.WorldToWorldItemTreeMap[item.WorldId] = tree = new AabbTree<ServerWorldItemModel>(64, 4);
        }

        Vector3 position = item.WorldItemModel.Position;
        item.TreeId = tree.Add(new RectangleF(new Vector2(position.X, position.Y)), item);
    }

    private static void Send(string key, object message, ServerWorldItemModel item)
    {
        Vector3 position = item.WorldItemModel.Position;
        BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks(key, message, new Vector2(position.X, position.Y), SyncStrategy.SendToAll, item.WorldId);
    }
}
