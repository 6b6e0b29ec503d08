/*
 * Checks world and personal quests on the server, from objective counting to turn-in and the
 * quests that follow. The first three tests call the quest managers directly on shared static
 * state. Before that, they set up quest handlers or full data loading, and two of them also start
 * a fresh 64 by 64 game. Finally blocks remove what the first and third tests add, so other tests
 * sharing the collection see it unchanged. The remaining tests run a test server with one client
 * logged in with given items. They start a quest on the server side, then drive it through client
 * messages, waiting for the pushed quest updates.
 */
using Tests.Shared;
using ObteRa;
using Microsoft.Xna.Framework;
using ObteRa.Data.ServerDataSetups;
using ObteRa.Database;
using ObteRa.Entities.ControllerSets.Chest;
using ObteRa.World;
using Shared;
using ObteRa.Game;
using ObteRa.World.Generation;
using ObteRa.Models.Quests.EventModels;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using Shared.Data;
using Shared.Models.Quests;
using Shared.Models.Quests.Objectives;
using Shared.Text;
using ObteRa.ServerServices;
using ObteRa.MessageModels.Constructions;
using ObteRa.MessageModels.Inventories;
using ObteRa.MessageModels.Players;
using ObteRa.MessageModels.PlayerCharacters;
using ObteRa.Helpers;
using ObteRa.MessageModels.Quests;
using ObteRa.MessageModels.WorldItems;
using Shared.Models.Items;
using Shared.Models.Player;
using RectangleF = DorleZa.Shared.Models.RectangleF;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class QuestTests
{
    [Fact]
    public void AWorldQuestsKillObjectiveAdvancesOnItsKillsAndTheQuestTurnsItselfInOnceDone()
    {
        // Quest handlers are set up before any events reach the quest manager.
        ServerDataSetup.SetupQuestHandlers();
        var wolf = Guid.NewGuid();
        // An automatic-turn-in world quest with one objective, keyed "1", asking for 2 kills of
        // the wolf base id.
        var quest = new QuestData
        {
            Id = "quest:test:wolves", Name = new StringId("wolves"), Description = null, QuestType = QuestType.World, AutomaticTurnIn = true,
            Objectives = [("1", new KillEntityQuestObjective(wolf, 2, "wolf"))],
        };
        // The quest is registered in the shared data map so the manager can find it by id; the
        // finally block takes it out again.
        QuestsDataBase.DataMap[quest.Id] = quest;
        try
        {
            Assert.NotNull(QuestsServerManager.CreateActiveWorldQuest(quest));
            // Creating a quest that is already active returns null rather than a duplicate.
            Assert.Null(QuestsServerManager.CreateActiveWorldQuest(quest));

            // A kill of something else counts nothing; each wolf counts one, and the second ends it.
            QuestsServerManager.OnEventReceived(new OnEntityKilledEvent { EntityBaseId = Guid.NewGuid() });
            QuestsServerManager.OnEventReceived(new OnEntityKilledEvent { EntityBaseId = wolf });
            // After one wolf the objective stands at 1 of 2, which is not enough to finish.
            Assert.Equal(1, ServerGameState.ActiveWorldQuests[quest.Id].ObjectivesState["1"]);
            Assert.False(QuestsServerManager.TryFinishWorldQuest(quest.Id));

            // The second wolf completes the objective. With automatic turn-in, the quest moves
            // from active to finished on its own, and after that it cannot be finished again.
            QuestsServerManager.OnEventReceived(new OnEntityKilledEvent { EntityBaseId = wolf });
            Assert.False(ServerGameState.ActiveWorldQuests.ContainsKey(quest.Id));
            Assert.Contains(quest.Id, ServerGameState.FinishedWorldQuests);
            Assert.False(QuestsServerManager.TryFinishWorldQuest(quest.Id));
        }
        finally
        {
            QuestsDataBase.DataMap.Remove(quest.Id);
            ServerGameState.ActiveWorldQuests.Remove(quest.Id);
            ServerGameState.FinishedWorldQuests.Remove(quest.Id);
        }
    }

    [Fact]
    public void ANewGameOpensTheWorldQuestsWhoseRequirementsHoldAndFinishingOneUnlocksItsRewardAndOpensTheNext()
    {
        ServerDataSetup.SetupQuestHandlers();
        // A new 64 by 64 game opens only the world quests whose requirements already hold.
        ServerGameSetup.SetupNewGameState(WorldGenerationManager.CreateGameConfig(new Point(64, 64), true));

        Assert.Contains("minerva:tier:1", ServerGameState.ActiveWorldQuests.Keys);
        Assert.DoesNotContain("minerva:discover:gods", ServerGameState.ActiveWorldQuests.Keys);

        // Forcing the first tier quest to finish unlocks its reward and opens the quest that was
        // waiting on it.
        QuestsServerManager.ForceFinishQuest("minerva:tier:1");
        Assert.Contains("reward:minerva:tier:1", ServerGameState.UnlockedRewards);
        Assert.Contains("minerva:discover:gods", ServerGameState.ActiveWorldQuests.Keys);
    }

    [Fact]
    public void AFetchQuestsItemsGoIntoTheMajorChestOfADungeonNearbyWhichOpenedHoldsThemAndItsLootAndTheNextQuestsIntoThatChestFull()
    {
        // This test loads the full data files, not only the quest handlers, before starting a new
        // game.
        var setup = new ServerDataSetup();
        setup.SetupDataFileLoading();
        setup.Setup();
        ServerGameSetup.SetupNewGameState(WorldGenerationManager.CreateGameConfig(new Point(64, 64), true));
        // A dungeon of the plains placed by the world's middle, its entrance at the tile (35, 32).
        PoiServerManager.SpawnPoi(PoiDataBase.Data["plains:tiny:dungeon:crypt"], new RectangleF(27, 24, 16, 16), 0, new Random(1), false);
        // Exactly one dungeon location exists after the spawn: the one just placed.
        var location = ServerGameState.DungeonLocations.Values.Single();
        try
        {
            // Creating the fetch quest ties it to this dungeon.
            QuestsServerManager.CreateActiveWorldQuest(QuestsDataBase.GetQuestOrMissing("diana:0"));
            Assert.Equal("diana:0", location.QuestId);

            // Walked into, its room places its major chest, shut; opened, it holds the quest's item, and its loot.
            Assert.True(DungeonServerManager.TryActivateDungeon(location));
            var chest = ServerGameState.Worlds[location.Id].Entities.Values.Single(entity => entity.BaseId == EntityIds.LootChestMajor);
            var inventoryId = Guid.Parse(chest.Parameters!["inventory_id"]);
            // The chest's inventory does not exist until the chest is opened.
            Assert.False(ServerGameState.Inventories.ContainsKey(inventoryId));
            var inventory = ServerChestController.OpenLootChest(inventoryId)!;
            Assert.Equal(1, inventory.GetItemCount("quest:moonstring"));
            Assert.Contains(inventory.InventorySlots, item => item != null && item.BaseDataId != "quest:moonstring");
            // The opened inventory is recorded as the second chest inventory of the room keyed by
            // the location's own id.
            Assert.Equal(inventory.Id, location.Rooms[location.Id].ChestInventories![1]);

            // Its item taken, the chest filled and the quest finished, the dungeon is left to the next fetch quest, whose item goes into that full chest.
            Assert.True(SimpleInventoryServerManager.TryRemoveItems(new RemoveItemsFromInventoryMessage { InventoryId = inventory.Id, RemoveItemsArgs = [new("quest:moonstring", 1)] }));
            // Spears are added, ignoring the inventory filter, until no empty slot is left, so the
            // next quest item must go into a full chest.
            while (inventory.HasAnEmptySlot())
                SimpleInventoryServerManager.TryAddItemAmounts(inventory.Id, "weapon:flint:spear", 1, null!, false, null, ignoreInventoryFilter: true);
            QuestsServerManager.ForceFinishQuest("diana:0");
            // Finishing the quest frees the dungeon for the next one.
            Assert.Null(location.QuestId);
            QuestsServerManager.CreateActiveWorldQuest(QuestsDataBase.GetQuestOrMissing("mars:0"));
            Assert.Equal("mars:0", location.QuestId);
            // The next quest's item is placed in the chest even though it had no empty slot.
            Assert.Equal(1, inventory.GetItemCount("quest:crystallized_blood"));
        }
        finally
        {
            // Cleanup removes both quests, the active dungeon and its world from shared state.
            ServerGameState.ActiveWorldQuests.Remove("diana:0");
            ServerGameState.ActiveWorldQuests.Remove("mars:0");
            ServerRunState.ActiveDungeons.Remove(location.Id);
            WorldSController.RemoveWorld(location.Id, false);
        }
    }

    [Fact]
    public void TheStartingQuestCountsTheFlintShardsThePlayerPicksUpAndIsTurnedInForTheNext()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        // Six shards, the number the starting quest's objective records below.
        var shards = new ItemInstanceModel("material:flint_shard") { Id = Guid.NewGuid(), StackCount = 6 };
        var character = client.LogIn(shards);
        Assert.Contains("sharpen_flint", character.ActivePersonalQuest.Keys);

        // Dropped, it rests ahead of the player, who walks onto it and picks it up once its wait is over.
        client.Send("inventory-drop-item", new DropItemMessage { InventoryId = character.CharacterInventoryModel.InventoryId, ItemInstanceId = shards.Id });
        // The drop moves a single world item, and its target position is where it comes to rest.
        Vector3 resting = client.WaitForMessage<MoveWorldItemsMessage>("move-world-items").WorldItemModels.Single().targetPosition;
        // Reporting the player at that position walks it onto the item. The pickup raises the
        // objective to the full stack of 6.
        client.Send("player-update", new PlayerUpdateMessage { Position = resting, Health = 100 });
        UpdateQuestMessage collected = client.WaitForMessage<UpdatePersonalQuestsMessage>("quests-update-personal-quests").UpdateQuestsMessage.Updates.Single();
        Assert.Equal(("sharpen_flint", QuestState.Completed, 6), (collected.QuestId, collected.State, collected.ObjectivesState["1"]));

        client.Send("quests-try-finish-quest", new FinishQuestMessage { QuestId = "sharpen_flint", Type = QuestType.Personal });
        // The predicate skips updates until the one that reports the quest as finished. Finishing
        // then adds the next personal quest, get_sticks.
        client.WaitForMessage<UpdatePersonalQuestsMessage>("quests-update-personal-quests", m => m.UpdateQuestsMessage.Updates.Single().State == QuestState.Finished);
        Assert.Equal("get_sticks", client.WaitForMessage<AddPersonalQuestsMessage>("quests-add-personal-quests").AddQuestsMessage.QuestInstances.Single().QuestId);
    }

    [Fact]
    public void InteractionsAdvanceTheQuestThatAsksForThemAndAHandInTakesItsItemsAndTurnsTheQuestIn()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        var ash = new ItemInstanceModel("quest:phoenix_ash") { Id = Guid.NewGuid(), StackCount = 1 };
        var character = client.LogIn(ash);
        // The quest is started on the server directly, not through a client message.
        QuestsSController.CreateActivePersonalQuest(character, QuestsDataBase.GetQuestOrMissing("create_town_core"));

        // The town core counts for its objective only; the altar then completes the quest.
        client.Send("quests-player-objective-interaction-type", new PlayerObjectiveInteractionTypeMessage { Type = PlayerObjectiveInteractionType.TownCore });
        var first = client.WaitForMessage<UpdatePersonalQuestsMessage>("quests-update-personal-quests").UpdateQuestsMessage.Updates.Single();
        // After the town core the quest is still active, objective 1 is at 1, and objective 2 has
        // no entry yet.
        Assert.Equal((QuestState.Active, 1, false), (first.State, first.ObjectivesState["1"], first.ObjectivesState.ContainsKey("2")));
        client.Send("quests-player-objective-interaction-type", new PlayerObjectiveInteractionTypeMessage { Type = PlayerObjectiveInteractionType.Altar });
        client.WaitForMessage<UpdatePersonalQuestsMessage>("quests-update-personal-quests", m => m.UpdateQuestsMessage.Updates.Single().State == QuestState.Completed);

        // A hand-in of more than the player has changes nothing; the ash handed in finishes the quest.
        client.Send("quests-try-add-quest", new TryAddNpcQuestMessage { QuestId = "solinus:phoenix" });
        client.WaitForMessage<AddQuestsMessage>("quests-add-world-quests");
        // The first hand-in asks for 2 ash while the player holds 1. The second asks for exactly 1
        // and finishes the quest.
        client.Send("quests-perform-hand-in", new TryPerformHandInObjectiveMessage { QuestId = "solinus:phoenix", ItemId = ash.BaseDataId, Amount = 2, TryFinishQuest = true });
        client.Send("quests-perform-hand-in", new TryPerformHandInObjectiveMessage { QuestId = "solinus:phoenix", ItemId = ash.BaseDataId, Amount = 1, TryFinishQuest = true });
        var finished = client.WaitForMessage<UpdateQuestsMessage>("quests-update-world-quests", m => m.Updates.Single().State == QuestState.Finished);
        Assert.Equal("solinus:phoenix", finished.Updates.Single().QuestId);
        // The ash is gone from the player's inventory, and the quest is among the finished world
        // quests.
        Assert.Equal(0, ServerGameState.Inventories[character.CharacterInventoryModel.InventoryId].GetItemCount(ash.BaseDataId));
        Assert.Contains("solinus:phoenix", ServerGameState.FinishedWorldQuests);
    }

    [Fact]
    public void CraftingAPickaxeAnAxeAndAWeaponStraightIntoTheEquipmentCompletesTheQuestThatAsksForThem()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        // Six flint shards and three sticks are the materials given for the three crafts.
        var character = client.LogIn(new ItemInstanceModel("material:flint_shard") { Id = Guid.NewGuid(), StackCount = 6 },
            new ItemInstanceModel("material:wood_stick") { Id = Guid.NewGuid(), StackCount = 3 });
        QuestsSController.CreateActivePersonalQuest(character, QuestsDataBase.GetQuestOrMissing("gear_up"));

        // Each recipe is crafted straight into the equipment slot that its equipment type maps to.
        foreach (var (recipe, type) in new[] { ("pickaxe:flint", EquipmentType.Pickaxe), ("axe:flint", EquipmentType.LumberAxe), ("weapon:flint:spear", EquipmentType.Weapon) })
        {
            client.Send("player-craft-item-and-equip", new CraftItemAndEquipMessage
            {
                CraftingRecipeId = recipe, PlayerCharacterId = character.EntityId, CraftAmount = 1, TargetSlotIndex = EquipmentSimpleInventoryHelper.GetInventorySlotIndexForType(type),
            });
        }

        // The wait looks for any update in which gear_up has reached Completed, so updates for
        // other quests do not matter.
        client.WaitForMessage<UpdatePersonalQuestsMessage>("quests-update-personal-quests", m => m.UpdateQuestsMessage.Updates.Any(u => u is { QuestId: "gear_up", State: QuestState.Completed }));
    }

    [Fact]
    public void PlacingTheWorkbenchAdvancesThePlayersQuestThatAsksForIt()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        var workbench = new ItemInstanceModel("placeable:workbench") { Id = Guid.NewGuid(), StackCount = 1 };
        // LogIn returns the character, and the workbench quest is then added to it on the server.
        QuestsSController.CreateActivePersonalQuest(client.LogIn(workbench), QuestsDataBase.GetQuestOrMissing("place_workbench"));

        // The workbench is placed two tiles right of the spawn tile, and the placement is what
        // pushes the quest update.
        client.Get("get-place-construction", new GetPlaceConstructionRequest { ItemInstanceId = workbench.Id, TilePosition = ServerGameState.SpawnTile + new Point(2, 0) });
        var placed = client.WaitForMessage<UpdatePersonalQuestsMessage>("quests-update-personal-quests").UpdateQuestsMessage.Updates.Single();
        Assert.Equal(("place_workbench", QuestState.Completed), (placed.QuestId, placed.State));
    }
}
