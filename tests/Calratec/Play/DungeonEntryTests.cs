using System.Runtime.CompilerServices;
using Calratec;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Services;
using Microsoft.Xna.Framework;
using ObteRa.EventBus;
using ObteRa;
using ObteRa.Data.ServerDataSetups;
using ObteRa.MessageModels.Dungeons;
using ObteRa.MessageModels.Inventories;
using ObteRa.MessageModels.Players;
using ObteRa.Models.Dungeons;
using ObteRa.ServerManagers;
using Shared;
using ObteRa.World;
using Shared.Models.Items;
using Shared.Models.Player;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

/// <summary>
/// A dungeon spawned from the terminal, found and walked through by the local player.
/// </summary>
[Collection(SharedDataCollection.Name)]
public class DungeonEntryTests
{
    public DungeonEntryTests()
    {
        if (ServerWorldDataManager.WorldData.Count == 0)
            new ServerDataSetup().SetupDataFileLoading();
    }

    /// <summary>
    /// The dungeon that the terminal's dungeon commands spawn, with its entrance's outside map (the
    /// placeholder's 16 by 16 tiles) from that top left corner, as the other player hears of it.
    /// </summary>
    private static DungeonLocationModel SpawnDungeon(string id, TestClient other)
    {
        DungeonService.Send_SpawnDungeonCheat(id, new Vector3(320, 320, 0));
        return other.WaitForMessage<DungeonLocationMessage>("update-dungeon-location").Location;
    }

    [Fact]
    public void AChallengeDungeonSpawnedFromTheTerminalIsDiscoveredAndWalkedIntoRoomByRoom()
    {
        using var server = new TestServer(cheats: true);
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        var character = ServerRunState.LoggedInPlayerCharacters[ann.Character.EntityId].Character;

        // Its entrance in the middle of the map.
        var location = SpawnDungeon("challenge_dungeon:grey_satyrs:0", bob);
        Assert.Equal(new Point(448, 448), location.EntrancePosition);
        DungeonService.Send_DiscoverDungeonLocation(location.Id);
        Assert.Equal(DungeonState.Discovered, bob.WaitForMessage<DiscoverDungeonLocationMessage>("discover-dungeon-location").Location.State);

        DungeonService.Send_TryEnterDungeon(location.Id);
        PlayClient.Pump(() => character.WorldId == location.Id);
        Guid next = ServerGameState.DungeonLocations[location.Id].Rooms[location.Id].TransitionAreas[0].NextRoomId!.Value;

        // Out of the entrance's side 0, in at the next room's side 2: its right door, which faces
        // left into the room.
        DungeonService.Send_TryEnterDoor(location.Id, next, 2);
        PlayClient.Pump(() => character.WorldId == next);
        Assert.True(Vector3.Distance(new Vector3(236, 128, 0), character.Position) < 0.01f);
    }

    [Fact]
    public void ADungeonRoomSpawnedFromTheTerminalIsADungeonOfThatOneRoomWhoseWaysAllLeadOut()
    {
        using var server = new TestServer(cheats: true);
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        var character = ServerRunState.LoggedInPlayerCharacters[ann.Character.EntityId].Character;
        var location = SpawnDungeon("trailer_temple", bob);

        DungeonService.Send_TryEnterDungeon(location.Id);

        PlayClient.Pump(() => character.WorldId == location.Id);
        Assert.Equal(("maps/dungeons/dev/trailer_temple", ServerRunState.OutsideWorld!.Id), (ServerGameState.Worlds[location.Id].MapName, ServerGameState.Worlds[location.Id].ParentWorldId));
        var room = bob.WaitForMessage<DungeonLocationMessage>("update-dungeon-location", message => message.Location.Rooms[location.Id].TransitionAreas.Count > 0).Location.Rooms[location.Id];
        Assert.All(room.TransitionAreas.Values, way => Assert.Null(way.NextRoomId));
    }

    /// <summary>
    /// Bob stands in a dungeon as Ann goes into another: the active dungeon is told only to who goes
    /// in, so Bob's client keeps his own.
    /// </summary>
    [Fact]
    public void APlayerGoingIntoADungeonIsToldItAsActiveAndAPlayerInAnotherDungeonIsNot()
    {
        using var server = new TestServer(cheats: true);
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        var character = ServerRunState.LoggedInPlayerCharacters[ann.Character.EntityId].Character;
        var bobs = SpawnDungeon("trailer_temple", bob);
        bob.Send("try-enter-dungeon", new TryEnterDungeonMessage { LocationId = bobs.Id });
        Assert.Equal(bobs.Id, bob.WaitForMessage<ActiveDungeonMessage>("update-active-dungeon").ActiveDungeon.Id);
        bob.WaitForMessage<object>("enter-dungeon");
        bob.Received.Clear();
        var anns = SpawnDungeon("trailer_temple", bob);

        DungeonService.Send_TryEnterDungeon(anns.Id);
        PlayClient.Pump(() => character.WorldId == anns.Id);

        // Bob hears of her dungeon's room (sent after it is made active), not of it as his active dungeon.
        bob.WaitForMessage<DungeonLocationMessage>("update-dungeon-location", message => message.Location.Rooms[anns.Id].TransitionAreas.Count > 0);
        Assert.DoesNotContain(bob.Received, received => received.Key == "update-active-dungeon");
    }

    [Fact]
    public void ADungeonWhoseRoomASavedGameKeptIsEnteredAgainAndLoggedInto()
    {
        using var server = new TestServer(cheats: true);
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        var character = ServerRunState.LoggedInPlayerCharacters[ann.Character.EntityId].Character;
        var location = SpawnDungeon("trailer_temple", bob);
        DungeonService.Send_TryEnterDungeon(location.Id);
        PlayClient.Pump(() => character.WorldId == location.Id);

        // As after loading the game: its room's world stands, the dungeon is no longer active.
        TestServer.OnServer(() =>
        {
            ServerRunState.ActiveDungeons.Remove(location.Id);
            character.WorldId = ServerRunState.OutsideWorld!.Id;
        });
        DungeonService.Send_TryEnterDungeon(location.Id);

        PlayClient.Pump(() => character.WorldId == location.Id);

        // A character that left in its room logs in there, the dungeon made active again.
        TestServer.OnServer(() => ServerRunState.ActiveDungeons.Remove(location.Id));
        using var carl = new TestClient(server);
        var saved = TestClient.NewCharacter("Carl");
        saved.WorldId = location.Id;
        var login = Assert.IsType<LoginResponseMessage>(carl.Get("user-login",
            new LoginModelMessage { Name = "Carl", CharacterInfo = new PlayerLoginModel { Character = saved, Inventory = new ItemInstanceModel[SharedGlobals.DefaultInventorySize] } }));

        Assert.Equal(location.Id, login.FullGameState.ActiveDungeon!.Id);
        Assert.Equal(location.Id, ServerRunState.LoggedInPlayerCharacters[saved.EntityId].Character.WorldId);
    }

    [Fact]
    public void AFullChestThatAFetchQuestGrowsReachesTheClientThatHoldsItGrownWithTheQuestsItem()
    {
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        DungeonLocationModel location = null!;
        TestServer.OnServer(() => location = DungeonTests.EnterPlainsDungeon());
        var chestId = Guid.Parse(ServerGameState.Worlds[location.Id].Entities.Values.Single(entity => entity.BaseId == EntityIds.LootChestMajor).Parameters!["inventory_id"]);
        // Opened as its window opens it, full of its loot; the server's messages then reach the client's receivers, as in play.
        SimpleInventoryService.GetAndListenOnSimpleInventory(new GetSimpleInventoryMessage { InventoryId = chestId }, response => SimpleInventoryController.SyncRegisterActiveInventory(response.Model));
        PlayClient.Pump(() => GameState.ActiveInventories.ContainsKey(chestId));
        Assert.False(ServerGameState.Inventories[chestId].HasAnEmptySlot());
        var engine = (CandideEngine)RuntimeHelpers.GetUninitializedObject(typeof(CandideEngine));
        typeof(CandideEngine).GetField(nameof(CandideEngine.NetworkEventBusManager))!.SetValue(engine, new EventBusManager());
        engine.NetworkEventBusManager.Subscribe(typeof(SimpleInventoryService).Assembly);
        (Globals.Game, ConnectService.State.Step) = (engine, ConnectionStep.Playing);
        try
        {
            TestServer.OnServer(() => DungeonServerManager.SetupFetchQuestLoot(location, [new("quest:moonstring", 1)], "diana:0", true));

            PlayClient.Pump(() => GameState.ActiveInventories[chestId].Model.GetItemCount("quest:moonstring") == 1);
            Assert.Equal(ServerGameState.Inventories[chestId].InventorySlots.Length, GameState.ActiveInventories[chestId].Model.InventorySlots.Length);
        }
        finally
        {
            (Globals.Game, ConnectService.State.Step) = (null, default);
            GameState.ActiveInventories.Remove(chestId);
            ServerRunState.ActiveDungeons.Remove(location.Id);
        }
    }
}
