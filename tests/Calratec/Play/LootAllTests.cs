using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Items;
using ObteRa;
using ObteRa.ServerControllers;
using Shared.Inventory.Models;
using Shared.Messages;
using Shared.Models.Items;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

[Collection(SharedDataCollection.Name)]
public class LootAllTests
{
    [Fact]
    public void LootAllMovesAChestsItemsIntoThePlayersBag()
    {
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        Guid chestId = Guid.NewGuid();
        SharedInventoryModel chest = SimpleInventorySController.CreateNewInventory(new CreateNewInventoryMessage
        {
            NewId = chestId,
            InventorySize = 4,
            Items = [ItemInstanceSController.CreateNewItemInstance("material:wheat", 2, Guid.NewGuid(), chestId)],
        }, false);
        var inventories = ann.Character.CharacterInventoryModel;
        SharedInventoryModel bag = ServerGameState.Inventories[inventories.InventoryId];

        SimpleInventoryManager.LootAll(new SimpleInventory { Model = chest }, new SimpleInventory { Model = bag },
            new SimpleInventory { Model = ServerGameState.Inventories[inventories.EquipmentInventoryId] }, LootAllStrategy.EquipmentFirst);

        PlayClient.Pump(() => chest.InventorySlots[0] == null);
        Assert.Equal(2, Assert.Single(bag.InventorySlots, item => item?.Data.Id == "material:wheat")!.StackCount);
    }
}
