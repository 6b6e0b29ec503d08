using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using ObteRa;
using ObteRa.MessageModels.PlayerCharacters;
using Shared.Models.Items;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

[Collection(SharedDataCollection.Name)]
public class SplitStackTests
{
    /// <summary>
    /// As the bag's window splits a stack dropped on an empty slot (CandideSplitInventoryItemMockComponent,
    /// whose slots need a graphics device): from the source slot's inventory.
    /// </summary>
    [Fact]
    public void PartOfAStackSplitOffGoesIntoAnEmptySlotOfTheBag()
    {
        var meat = new ItemInstanceModel("food:meat_small") { Id = Guid.NewGuid(), StackCount = 5 };
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann", meat);
        GetCharacterInventoryResponse? inventories = null;
        PlayerCharactersService.GetAndListenCharacterInventory(new GetCharacterInventoryMessage { PlayerCharacterId = ann.Character.EntityId },
            response => inventories = response);
        PlayClient.Pump(() => inventories != null);
        var bag = SimpleInventoryController.SyncRegisterOrUpdateActiveInventory(inventories!.InventoryModel);
        try
        {
            SimpleInventoryManager.SplitStack(bag.Model.InventorySlots[0]!.InventoryId!.Value, bag.Model.Id, 2, 0, 1);

            var slots = ServerGameState.Inventories[bag.Model.Id].InventorySlots;
            PlayClient.Pump(() => slots[1] != null);
            Assert.Equal((3, 2), (slots[0]!.StackCount, slots[1]!.StackCount));
        }
        finally
        {
            GameState.ActiveInventories.Remove(bag.Model.Id);
        }
    }
}
