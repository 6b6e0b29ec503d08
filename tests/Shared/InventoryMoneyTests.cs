/*
 * Checks how money moves inside a DeltaTransaction between an inventory's Money field and coin
 * items, and how MoveMoneyIntoItem fills a coin stack. Inventory builds a test inventory whose
 * items carry its id, and Coins makes a coin stack. A transaction indexes its inventories in the
 * order they were passed. FromTheEnd makes the search start at the last slot.
 */
using Shared.Data;
using Shared.Inventory;
using Shared.Inventory.DeltaModels;
using Shared.Inventory.Models;
using Shared.Models.Items;

namespace Tests.Shared;

[Collection(SharedDataCollection.Name)]
public class InventoryMoneyTests(SharedDataFixture _)
{
    private static readonly SearchStrategy FromTheEnd = new() { StartInEnd = true };

    private static SharedInventoryModel Inventory(ulong? money, params ItemInstanceModel?[] slots)
    {
        var inventory = new SharedInventoryModel
        {
            Id = Guid.NewGuid(),
            InventorySlots = slots!,
            SlotsFilter = new SlotsFilter[slots.Length],
            InventoryType = InventoryType.Default,
            Money = money,
            Temporary = false,
            OwnerEntityId = null
        };
        // Each item is given this inventory's id.
        foreach (var item in slots)
            item?.InventoryId = inventory.Id;
        return inventory;
    }

    private static ItemInstanceModel Coins(string id, int count) => new(id) { Id = Guid.NewGuid(), StackCount = count };

    [Fact]
    public void MoneyMovesBetweenCoinsAndAMoneyField()
    {
        // Inventory 0 has a money field of 0. Inventory 1 has three money:1 coins and fifty money
        // coins, worth 350 in all, since moving 320 leaves 30.
        var transaction = new DeltaTransaction(Inventory(0, [null]), Inventory(null, Coins("money:1", 3), Coins("money", 50), null, null));

        // Moves 320 from inventory 1's coins into inventory 0's field.
        Assert.True(transaction.MoveMoney(1, 320, FromTheEnd, false, 0));
        Assert.Equal(320UL, transaction.Inventories[0].Money);
        Assert.Equal(30UL, transaction.Inventories[1].GetMoneyCount());

        // Back into the chest as coins: 250 is two coins of 100 and fifty of 1.
        Assert.True(transaction.MoveMoney(0, 250, FromTheEnd, false, 1));
        Assert.Equal(70UL, transaction.Inventories[0].Money);
        Assert.Equal(280UL, transaction.Inventories[1].GetMoneyCount());
        // Build confirms that the whole transaction succeeds.
        Assert.Equal(InventoryResult.Success, transaction.Build().Result);
    }

    [Fact]
    public void AnAmountOnlyALargerCoinCouldPayStaysUnpaid()
    {
        var transaction = new DeltaTransaction(Inventory(0, [null]), Inventory(null, Coins("money:1", 1)));

        // The only coin is worth 100, which can't pay 50 exactly, so all 50 come back as rest.
        Assert.Equal((50UL, true), transaction.MoveMoney_ReturnRest(1, 50, FromTheEnd, 0));
        // MoveMoney then fails, and the field stays at 0.
        Assert.False(transaction.MoveMoney(1, 50, FromTheEnd, false, 0));
        Assert.Equal(0UL, transaction.Inventories[0].Money);
    }

    [Fact]
    public void CoinsDroppedOnAStackWithLessRoomTurnOnlyWhatFitsIntoCoins()
    {
        // The target stack is filled to room (20) below its max size.
        int room = 20, max = ItemDataBase.DataMap["money"].MaxStackSize;

        var result = InventoryDeltaEngine.MoveMoneyIntoItem(Inventory(100, [null]), 0, 50, Inventory(null, Coins("money", max - room)), 0, true);

        // Of the 50 asked for, only the 20 that fit on the stack are moved.
        Assert.Equal((ulong)room, result.Action.Money);
    }
}
