/*
 * Tests dungeon behaviour on the server: a reset moves its players out, challenge rooms load from
 * their maps with linked doors, a gate opens with no enemies left, exit portals are placed,
 * fetch-quest loot and clearing work, loot chests follow the entrance's biome, and graves are
 * loaded into rooms. Most tests write the static ServerGameState, ServerRunState and
 * PlayerServerService tables directly. Each test undoes its additions in a finally block or at its
 * end, so later tests in the shared collection do not see them. EnterPlainsDungeon is the common
 * setup for the tests that enter a plains dungeon.
 */
using Tests.Shared;
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.Data.ServerDataSetups;
using ObteRa.Database;
using ObteRa.Game;
using ObteRa.Generators.Dungeon;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.Inventories;
using ObteRa.Saving;
using ObteRa.World;
using ObteRa.World.Generation;
using ObteRa.Entities;
using ObteRa.Entities.ControllerSets.DungeonEntrance;
using ObteRa.Models.Dungeons;
using ObteRa.Models.Player;
using ObteRa.Models.Worlds;
using ObteRa.Server.Network;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using ObteRa.ServerServices;
using Shared;
using Shared.Entity;
using DorleZa.Shared.Helpers;
using Shared.Models.Player;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class DungeonTests
{
    [Fact]
    public void ADungeonResetPutsItsPlayersOutAtItsEntranceAndRemovesItsRooms()
    {
        var outside = Guid.NewGuid();
        // The location's own id doubles as the id of its first room and of that room's world.
        var location = new DungeonLocationModel { Id = Guid.NewGuid(), ParentWorldId = outside, EntrancePosition = new Point(160, 320), ExitDirection = 1 };
        location.Rooms[location.Id] = new DungeonLocationRoomModel { Id = location.Id };
        ServerGameState.Worlds[location.Id] = new WorldModel { Id = location.Id, Type = WorldModel.WorldType.Interior, Interior = WorldModel.InteriorType.Dungeon };
        ServerRunState.ActiveDungeons[location.Id] = new ActiveDungeonModel { Id = location.Id };
        var inside = new PlayerCharacterModel { EntityId = Guid.NewGuid(), WorldId = location.Id };
        var elsewhere = new PlayerCharacterModel { EntityId = Guid.NewGuid(), WorldId = outside, Position = new Vector3(5, 5, 0) };
        // One character is inside the dungeon and one is in the outside world. Each is registered
        // as logged in and as a joined player with its own peer, so the reset can find them.
        foreach (var (character, peer) in new[] { (inside, 9001), (elsewhere, 9002) })
        {
            ServerRunState.LoggedInPlayerCharacters[character.EntityId] = new ServerPlayerCharacter { Character = character };
            PlayerServerService.JoinedPlayers[peer] = new ServerJoinedPlayerModel { Id = peer, Peer = new ConnectedPeer(peer), EntityId = character.EntityId };
        }
        try
        {
            DungeonServerController.ResetDungeon(location);

            // Out a tile's width south of the entrance, the way the exit faces.
            Assert.Equal(outside, inside.WorldId);
            // The entrance at (160, 320) with exit direction 1 puts the player at (160, 336).
            Assert.Equal(new Vector3(160, 336, 0), inside.Position);
            // A player in another world is left where it was.
            Assert.Equal(new Vector3(5, 5, 0), elsewhere.Position);
            Assert.False(ServerGameState.Worlds.ContainsKey(location.Id));
            Assert.False(ServerRunState.ActiveDungeons.ContainsKey(location.Id));
        }
        finally
        {
            // Removes every static entry the test added, even when an assert fails.
            PlayerServerService.JoinedPlayers.Remove(9001);
            PlayerServerService.JoinedPlayers.Remove(9002);
            ServerRunState.LoggedInPlayerCharacters.Remove(inside.EntityId);
            ServerRunState.LoggedInPlayerCharacters.Remove(elsewhere.EntityId);
            ServerGameState.Worlds.Remove(location.Id);
            ServerRunState.ActiveDungeons.Remove(location.Id);
        }
    }

    [Fact]
    public void AChallengeDungeonOfAPlaceOfInterestLoadsItsRoomsFromTheirMapsWithADoorOnEachSideLeadingOnAndBack()
    {
        var setup = new ServerDataSetup();
        setup.SetupDataFileLoading();
        setup.Setup();
        ServerGameSetup.SetupNewGameState(WorldGenerationManager.CreateGameConfig(new Point(64, 64), true));
        // The room data for cavern_1 has all four low orientation bits set.
        Assert.Equal((DungeonRoomDataModel.RoomOrientation)0b1111, DungeonRoomDataBase.DataMap["cavern_1"].Orientation);

        // The forest's challenge temple: the grey satyrs' entrance, room of enemies and final room.
        DungeonLocationModel location = DungeonServerManager.NewDungeonLocation(PoiDataBase.Data["forest:tiny:dungeon:temple"], new Random(1))!;
        // A wild citizen stands in the room of enemies.
        var marked = ServerWorldDataManager.GetWorldDataOrNull("maps/dungeons/challenge_rooms/dungeon_horizontal_1")!.EntitySpawnData;
        var wildCitizen = new ServerEntitySpawnData { BaseId = EntityIds.WildCitizen, UniqueId = 900 };
        // The spawn entry is added to the static map data that every load of this map reads, so it
        // is removed again in finally.
        marked.Add(wildCitizen);
        try
        {
            Assert.True(ServerChallengeDungeonSetup.TryLoadInDungeonLayout(location, out WorldModel? entrance, out _));

            DungeonLocationRoomModel[] rooms = location.Rooms.Values.ToArray();
            Assert.Equal(["dungeon_entrance", "dungeon_horizontal_1", "dungeon_final"], rooms.Select(room => room.DataId));
            Assert.Equal(location.Id, entrance.Id);
            Assert.Equal("maps/dungeons/challenge_rooms/dungeon_horizontal_1", ServerGameState.Worlds[rooms[1].Id].MapName);
            // Every room has transition areas under keys 0 to 3.
            Assert.All(rooms, room => Assert.Equal([0, 1, 2, 3], room.TransitionAreas.Keys.Order()));
            Assert.Equal(new Vector3(0, 0, 112), rooms[0].TransitionAreas[0].TransitionArea.MinCorner);
            // Door 0 of the entrance leads to the enemy room, and that room's door 2 leads back.
            // The entrance's door 1 leads nowhere.
            Assert.Equal(rooms[1].Id, rooms[0].TransitionAreas[0].NextRoomId);
            Assert.Equal(rooms[0].Id, rooms[1].TransitionAreas[2].NextRoomId);
            Assert.Null(rooms[0].TransitionAreas[1].NextRoomId);
            // Its record is made as it is placed, under the id its entity is given.
            var placed = ServerGameState.Worlds[rooms[1].Id].Entities.Values.Single(entity => entity.BaseId == EntityIds.WildCitizen);
            // The entity's wild_citizen_id parameter keys the wild-citizen record, and that record
            // holds the entity's id.
            Assert.Equal(placed.Id, ServerGameState.WildCitizens[Guid.Parse(placed.Parameters!["wild_citizen_id"])].EntityId);
        }
        finally
        {
            marked.Remove(wildCitizen);
            ServerRunState.ActiveDungeons.Remove(location.Id);
            foreach (Guid room in location.Rooms.Keys)
            {
                // Removing every room's world keeps the loaded rooms out of later tests.
                WorldSController.RemoveWorld(room, false);
            }
        }
    }

    [Fact]
    public void ADungeonGateOpensOnceNoEnemyIsLeftInItsWorldWithAPlayerStillInside()
    {
        var world = new WorldModel { Id = Guid.NewGuid() };
        var player = new ServerEntityModel { Id = Guid.NewGuid(), EntityType = EntityType.Player };
        world.Entities[player.Id] = player;
        var gate = new ServerDungeonGateController();
        // The gate gets its own entity system and no parameters.
        gate.AttachEntity(new EntitySystem(1).NewEntityWrapper()!, new Parameters(new Dictionary<string, string>()));
        gate.EntityInitialize();
        WorldModel updating = ServerTempState.CurrentlyUpdatingWorldModel;
        // The gate reads the world being updated from ServerTempState, so it is pointed at a world
        // holding only a player. The old value is restored afterwards.
        ServerTempState.CurrentlyUpdatingWorldModel = world;
        try
        {
            // A second on, the gate looks over its world.
            gate.Entity.Fdt = 1f;
            gate.Update(new GameTime());
            // With no enemy in the world, a single update opens the gate.
            Assert.Equal(ServerDungeonGateController.States.Open, gate.State);
        }
        finally
        {
            ServerTempState.CurrentlyUpdatingWorldModel = updating;
        }
    }

    [Fact]
    public void AChallengeDungeonRoomPlacesItsExitPortalOnceWithItsLocation()
    {
        var setup = new ServerDataSetup();
        setup.SetupDataFileLoading();
        setup.Setup();
        ServerGameSetup.SetupNewGameState(WorldGenerationManager.CreateGameConfig(new Point(64, 64), true));
        DungeonLocationModel location = DungeonServerManager.NewDungeonLocation(PoiDataBase.Data["forest:tiny:dungeon:temple"], new Random(1))!;
        var marked = ServerWorldDataManager.GetWorldDataOrNull("maps/dungeons/challenge_rooms/dungeon_horizontal_1")!.EntitySpawnData;
        var exit = new ServerEntitySpawnData { BaseId = EntityIds.DungeonExitPortalId, UniqueId = 901 };
        marked.Add(exit);
        try
        {
            Assert.True(ServerChallengeDungeonSetup.TryLoadInDungeonLayout(location, out _, out _));

            // Single over the entities of every room shows the portal was placed exactly once
            // across the layout.
            var portal = Assert.Single(location.Rooms.Keys.SelectMany(room => ServerGameState.Worlds[room].Entities.Values), entity => entity.BaseId == EntityIds.DungeonExitPortalId);
            // The portal carries its location's id as a string parameter.
            Assert.Equal(location.Id.ToString(), portal.Parameters!["locationId"]);
        }
        finally
        {
            marked.Remove(exit);
            ServerRunState.ActiveDungeons.Remove(location.Id);
            foreach (Guid room in location.Rooms.Keys)
            {
                WorldSController.RemoveWorld(room, false);
            }
        }
    }

    /// <summary>
    /// A dungeon of the plains, its entrance on a plains tile, walked into: its one room places its
    /// major chest, which holds its inventory's id.
    /// </summary>
    internal static DungeonLocationModel EnterPlainsDungeon()
    {
        var location = DungeonServerManager.NewDungeonLocation(PoiDataBase.Data["plains:tiny:dungeon:crypt"], new Random(1))!;
        location.EntrancePosition = new Point(512, 512);
        // Marks this biome grid cell as plains so the dungeon's entrance biome reads as plains.
        ServerGameState.BiomeIds[32, 32] = BiomeIds.Plains;
        DungeonServerController.UpdateDungeonLocation(location);
        // The dungeon is updated before it is activated, and activation must succeed for the
        // entrance room to exist.
        Assert.True(DungeonServerManager.TryActivateDungeon(location));
        return location;
    }

    [Fact]
    public void AFetchQuestsDungeonIsClearedAtASaveOnceItsRoomsChestWasOpenedWhichThenHoldsTheQuestsItemAndItsEntrancesLoot()
    {
        using var server = new TestServer();
        using var ann = new TestClient(server);
        DungeonLocationModel location = null!;
        TestServer.OnServer(() =>
        {
            location = EnterPlainsDungeon();
            // Puts one quest item into the fetch-quest loot.
            DungeonServerManager.SetupFetchQuestLoot(location, [new("quest:moonstring", 1)], "diana:0", false);
            GameSaveManager.SaveGameState(false);
        });
        // A save made while the chest is still unopened leaves the dungeon discovered, not
        // cleared.
        Assert.Equal(DungeonState.Discovered, location.State);

        var chest = ServerGameState.Worlds[location.Id].Entities.Values.Single(entity => entity.BaseId == EntityIds.LootChestMajor);
        // The chest's inventory is found through its inventory_id parameter and opened by
        // requesting and registering for it.
        var opened = ann.Get("inventory-get-and-register-for-simple-inventory", new GetSimpleInventoryMessage { InventoryId = Guid.Parse(chest.Parameters!["inventory_id"]) });
        // plains:major always gives copper bars.
        Assert.True(Assert.IsType<GetSimpleInventoryResponse>(opened).Model.GetItemCount("material:copper_bar") > 0);
        Assert.Equal(1, ((GetSimpleInventoryResponse)opened).Model.GetItemCount("quest:moonstring"));
        TestServer.OnServer(() => GameSaveManager.SaveGameState(false));
        // The save after the chest was opened marks the dungeon cleared.
        Assert.Equal(DungeonState.Cleared, location.State);
        ServerRunState.ActiveDungeons.Remove(location.Id);
    }

    [Fact]
    public void ALootChestSpawnedFromTheTerminalInADungeonsEntranceRoomHoldsWhatItsEntrancesBiomeGives()
    {
        // Cheats are on so that the server accepts the spawn request below.
        using var server = new TestServer(cheats: true);
        using var ann = new TestClient(server);
        DungeonLocationModel location = null!;
        TestServer.OnServer(() => location = EnterPlainsDungeon());

        // The chest is requested in the location's own world, which is its entrance room.
        ann.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.LootChestMinor, Position = new Vector3(64, 64, 0), WorldId = location.Id });
        ServerEntityModel? chest = null;
        // Send does not wait for the spawn, so the test polls for up to 5000 ms until the chest
        // appears.
        Assert.True(SpinWait.SpinUntil(() => (chest = ServerGameState.Worlds[location.Id].Entities.Values.FirstOrDefault(entity => entity.BaseId == EntityIds.LootChestMinor)) != null, 5000));
        // plains:minor always gives a minor health potion.
        Assert.True(ServerGameState.Inventories[Guid.Parse(chest!.Parameters!["inventory_id"])].GetItemCount("potion:health:minor:0") > 0);
        ServerRunState.ActiveDungeons.Remove(location.Id);
    }

    [Fact]
    public void OnlyTheGravesInTheDungeonsRoomsArePlacedIntoTheirWorlds()
    {
        var location = new DungeonLocationModel { Id = Guid.NewGuid() };
        var room = Guid.NewGuid();
        // The location's entrance room is keyed by the location's id. Only the second room has a
        // world registered.
        location.Rooms[location.Id] = new DungeonLocationRoomModel { Id = location.Id };
        location.Rooms[room] = new DungeonLocationRoomModel { Id = room };
        var world = new WorldModel { Id = room, Type = WorldModel.WorldType.Interior, Interior = WorldModel.InteriorType.Dungeon };
        ServerGameState.Worlds[room] = world;
        var other = new WorldModel { Id = Guid.NewGuid(), Type = WorldModel.WorldType.Interior };
        ServerGameState.Worlds[other.Id] = other;
        var inRoom = new ServerEntityModel { Id = Guid.NewGuid(), BaseId = EntityIds.PlayerGrave, WorldId = room, Position = new Vector3(32, 48, 0) };
        var elsewhere = new ServerEntityModel { Id = Guid.NewGuid(), BaseId = EntityIds.PlayerGrave, WorldId = other.Id };
        ServerGameState.PlayerGraves[inRoom.Id] = inRoom;
        ServerGameState.PlayerGraves[elsewhere.Id] = elsewhere;
        try
        {
            // Only the grave whose world is one of the location's rooms is placed, at its saved
            // position. The grave in the other interior is not added to the entities.
            PlayerServerManager.LoadInPlayerGravesInDungeon(location);

            Assert.Equal(new Vector3(32, 48, 0), world.Entities[inRoom.Id].Position);
            Assert.False(ServerGameState.Entities.ContainsKey(elsewhere.Id));
        }
        finally
        {
            ServerGameState.PlayerGraves.Remove(inRoom.Id);
            ServerGameState.PlayerGraves.Remove(elsewhere.Id);
            var removeInfo = new EntityRemoveInfo { RemoveType = EntityRemoveType.WorldRemoved };
            // Both graves are removed, along with the worlds, so later tests do not see them.
            EntitySController.RemoveEntity(inRoom.Id, removeInfo);
            EntitySController.RemoveEntity(elsewhere.Id, removeInfo);
            ServerGameState.Worlds.Remove(room);
            ServerGameState.Worlds.Remove(other.Id);
        }
    }
}
