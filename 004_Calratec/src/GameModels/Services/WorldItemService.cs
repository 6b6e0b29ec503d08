/*
 * Receives world-item messages from the server and forwards each to the matching WorldItemManager
 * call: spawning one item or many, removal, looting and moving. No handler checks or transforms
 * the data; the manager gets the message fields as they arrive.
 */
using Calratec.GameModels.Models;
using Calratec.GameModels.Managers;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels.WorldItems;

namespace Calratec.GameModels.Services;

public static class WorldItemService
{
    [EventBus("spawn-world-item", isClientListener: true)]
    public static void OnReceive_SpawnWorldItem(SpawnWorldItemMessage message)
    {
        WorldItemManager.SpawnWorldItem(message.WorldItemModel);
    }

    [EventBus("spawn-world-items", isClientListener: true)]
    public static void OnReceive_SpawnWorldItems(SpawnWorldItemsMessage message)
    {
        WorldItemManager.SpawnWorldItems(message.WorldItemModels);
    }

    [EventBus("remove-world-item", isClientListener: true)]
    public static void OnReceive_RemoveWorldItem(RemoveWorldItemMessage message)
    {
        WorldItemManager.RemoveWorldItem(message.WorldItemId);
    }

    [EventBus("loot-world-item", isClientListener: true)]
    public static void OnReceive_LootWorldItem(LootWorldItemMessage message)
    {
        // Unlike removal, looting carries the entity that took the item and how many remain in the
        // stack.
        WorldItemManager.LootWorldItem(message.WorldItemId, message.LootingEntityId, message.StackCountRemaining);
    }

    [EventBus("move-world-items", isClientListener: true)]
    public static void OnReceive_MoveWorldItems(MoveWorldItemsMessage message)
    {
        WorldItemManager.MoveWorldItems(message.WorldItemModels);
    }
}
