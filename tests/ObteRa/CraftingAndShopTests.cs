/*
 * Tests crafting, trashing and shop trades through client messages to a test server. Each test
 * logs in with the items it needs, sends messages that get no reply, and then reads back the
 * character's inventories through Inventories. That request waits for its reply, so the state it
 * returns includes the messages sent before it. Counts and money are checked against the server's
 * view, not the client's copies.
 */
using ObteRa.MessageModels.Inventories;
using ObteRa.MessageModels.PlayerCharacters;
using ObteRa.MessageModels.Shop;
using Shared.Constants;
using Shared.Inventory.DeltaModels;
using Shared.Models.Items;
using Tests.Shared;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class CraftingAndShopTests
{
    [Fact]
    public void APlayerCraftsFromItsBagAndCraftsAndEquipsIntoItsWeaponSlotButNotWhatItLacksTheIngredientsFor()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        // Logs in with 4 flint shards and 2 sticks; the returned entity id addresses the character
        // in every later message.
        var bag = Inventories(client, client.LogIn(Item("material:flint_shard", 4), Item("material:wood_stick", 2)).EntityId);
        // The weapon slot's index is its position in the standard equipment filter array.
        int weaponSlot = Array.IndexOf(SlotsFilters.StandardEquipmentsSlotsFilter, SlotsFilter.Equipment_Weapon);

        // The character holds no bread ingredients, so this craft yields nothing, as the count of
        // 0 below shows.
        client.Send("player-craft-item", new CraftItemMessage { CraftingRecipeId = "food:bread", PlayerCharacterId = bag.EntityId, CraftAmount = 1 });
        // Aimed at the slot that the shards fill, the spear goes where it fits; the shards are not lost.
        client.Send("player-craft-item", new CraftItemMessage { CraftingRecipeId = "weapon:flint:spear", PlayerCharacterId = bag.EntityId, CraftAmount = 1, SlotIndex = 0 });
        bag = Inventories(client, bag.EntityId);
        // The spear used 2 shards and 1 stick: 4 shards became 2 and 2 sticks became 1.
        Assert.Equal((1, 0, 2, 1), (bag.InventoryModel.GetItemCount("weapon:flint:spear"), bag.InventoryModel.GetItemCount("food:bread"),
            bag.InventoryModel.GetItemCount("material:flint_shard"), bag.InventoryModel.GetItemCount("material:wood_stick")));

        // The sword uses the remaining 2 shards and goes straight into the weapon slot.
        client.Send("player-craft-item-and-equip", new CraftItemAndEquipMessage { CraftingRecipeId = "weapon:flint:sword", PlayerCharacterId = bag.EntityId, CraftAmount = 1, TargetSlotIndex = weaponSlot });
        bag = Inventories(client, bag.EntityId);
        // The ?. lets the check fail on an empty slot instead of throwing.
        Assert.Equal("weapon:flint:sword", bag.EquipmentInventoryModel.InventorySlots[weaponSlot]?.Data.Id);
        Assert.Equal(0, bag.InventoryModel.GetItemCount("material:flint_shard"));
    }

    [Fact]
    public void AnItemPutInTheTrashTakesThePlaceOfTheOneThereWhichIsGone()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        var bone = Item("material:bone", 1);
        var bag = Inventories(client, client.LogIn(bone, Item("material:coal", 3)).EntityId);

        // Bone sits in slot 0 and coal in slot 1. Coal swapped into the trash does not send the
        // bone back to slot 1, so the bag ends empty.
        foreach (int slot in new[] { 0, 1 })
        {
            client.Send("player-trash-item-and-apply-delta", new PlayerTrashItemAndApplyDeltaMessage
            {
                DeltaActions = [DeltaAction.SwapItemPositions(bag.InventoryModel, slot, bag.TrashInventoryModel, 0)],
            });
            // Refreshed each pass so the next delta is built against the server's current
            // inventories.
            bag = Inventories(client, bag.EntityId);
        }

        Assert.Equal("material:coal", bag.TrashInventoryModel.InventorySlots[0]?.Data.Id);
        Assert.All(bag.InventoryModel.InventorySlots, Assert.Null);
        // The displaced bone is gone from the server's item instances. The global:: prefix is
        // needed because, inside this test namespace, the bare first segment would resolve to the
        // test namespace.
        Assert.DoesNotContain(bone.Id, global::ObteRa.ServerGameState.ItemInstances.Keys);
    }

    [Fact]
    public void APlayerBuysWhatAShopListsForItsPriceWhileItsMoneyLastsAndSellsItForItsSellingPrice()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        var bag = Inventories(client, client.LogIn().EntityId);
        // Money is set on the server's own inventory, not on the client's copy in bag.
        global::ObteRa.ServerGameState.Inventories[bag.InventoryModel.Id].Money = 50;
        var buy = new BuyItemMessage { StoreId = "all:1", ItemData = "material:flint_shard", Amount = 2, TargetInventoryId = bag.InventoryModel.Id };

        client.Send("shop-buy-item", buy);
        client.Send("shop-buy-item", buy);
        bag = Inventories(client, bag.EntityId);
        // The first buy of 2 cost 40, leaving 50 - 40 = 10. The second buy, needing another 40,
        // was refused and changed nothing.
        Assert.Equal((2, 10UL), (bag.InventoryModel.GetItemCount("material:flint_shard"), bag.InventoryModel.Money));

        // The shards are the only item, so the first occupied slot is their stack.
        var shards = bag.InventoryModel.InventorySlots.First(item => item != null)!;
        client.Send("shop-sell-item", new SellItemMessage { InventoryId = bag.InventoryModel.Id, ItemId = shards.Id });
        bag = Inventories(client, bag.EntityId);
        // Selling the stack of 2 raised money from 10 to 18: 8 in all, or 4 per shard.
        Assert.Equal((0, 18UL), (bag.InventoryModel.GetItemCount("material:flint_shard"), bag.InventoryModel.Money));
    }

    /// <summary>
    /// Each call makes a new instance id, so items never share an id.
    /// </summary>
    private static ItemInstanceModel Item(string id, int stack) => new(id) { Id = Guid.NewGuid(), StackCount = stack };

    /// <summary>
    /// The character's inventories as the server holds them once it has handled what was sent before.
    /// </summary>
    private static GetCharacterInventoryResponse Inventories(TestClient client, Guid characterId) =>
        Assert.IsType<GetCharacterInventoryResponse>(client.Get("player-characters-get-character-inventory", new GetCharacterInventoryMessage { PlayerCharacterId = characterId }));
}
