/*
 * Drives the server through two play clients: messages go out through NetworkManager as the local
 * player's services send them, and Bob, joined as a second player, receives the broadcasts that
 * result. A death is checked through the grave that the server fills from the bag and the respawn
 * it sends. Graves are checked again when they are emptied by loot-all or by a slot swap, and when
 * a joining player is told of stored graves. The last tests follow a world switch into an interior
 * and a teleport to a building's middle by reading the server's state directly.
 */
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Items;
using Calratec.Multiplayer.Network;
using Microsoft.Xna.Framework;
using ObteRa;
using Calratec.Multiplayer.Services;
using ObteRa.Entities;
using ObteRa.MessageModels.Interiors;
using ObteRa.MessageModels.Inventories;
using ObteRa.MessageModels.PlayerCharacters;
using ObteRa.MessageModels.Players;
using ObteRa.Server;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using ObteRa.Models.Worlds;
using ObteRa.SimulationModels;
using Shared;
using Shared.Inventory;
using Shared.Inventory.Models;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

/// <summary>
/// The local player's death, its moves from world to world and its teleport, as its client tells
/// the server of them.
/// </summary>
[Collection(SharedDataCollection.Name)]
public class DeathAndWorldsTests
{
    [Fact]
    public void ADeadPlayersBagGoesIntoAGraveWhereItDiedAndItRespawnsAtTheSpawn()
    {
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        // This is the server's copy of Ann's bag, and the item is put into it through OnServer so
        // the death handling finds it there.
        var bag = ServerGameState.Inventories[ann.Character.CharacterInventoryModel.InventoryId];
        TestServer.OnServer(() => bag.InventorySlots[0] = ItemInstanceSController.CreateNewItemInstance("material:wheat", 2, Guid.NewGuid(), bag.Id));
        // The death point is 32 units right of where Ann stands, so the grave's position is shown
        // to come from the message and not from the character.
        var deathPosition = ann.Character.Position + new Vector3(32, 0, 0);

        // As PlayerService.SendLocalPlayerDied tells it, where the player last stood safely.
        NetworkManager.SendMessage("player-died", new PlayerDiedMessage { PlayerId = ann.Login.PlayerId, DeathPosition = deathPosition }, (byte)RiptideServer.MessageType.Event);

        // Bob's messages are awaited in the order the death produces them: the death, then the
        // grave, then the respawn.
        Assert.Equal(ann.Login.PlayerId, bob.WaitForMessage<PlayerDiedMessage>("player-died").PlayerId);
        var grave = bob.WaitForMessage<UpdatePlayersGraveMessage>("update-players-grave");
        Assert.Equal((deathPosition, ann.Character.WorldId), (grave.Position, grave.WorldId));
        // The grave entity's inventory_id parameter leads to its inventory; Assert.Single requires
        // exactly one slot, and that slot holds the two wheat.
        var graveInventory = ServerGameState.Inventories[Guid.Parse(ServerGameState.PlayerGraves[grave.GraveEntityId].Parameters!["inventory_id"])];
        Assert.Equal(2, Assert.Single(graveInventory.InventorySlots)!.StackCount);
        // Every bag slot is now empty, so the wheat was moved into the grave and not copied.
        Assert.All(bag.InventorySlots, Assert.Null);
        var respawn = bob.WaitForMessage<RespawnPlayerMessage>("respawn-player");
        // The respawn goes to the server's fixed spawn position, not to the death point.
        Assert.Equal((ann.Login.PlayerId, PlayerServerManager.SpawnPosition), (respawn.PlayerId, respawn.Position));
    }

    /// <summary>
    /// The test runs once for each way of emptying the grave: loot-all on the server's models, or a
    /// client delta that swaps grave slot 0 with bag slot 0.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AGraveEmptiedByLootAllOrASlotMoveIsGoneAndThePlayersAreTold(bool lootAll)
    {
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        var inventories = ann.Character.CharacterInventoryModel;
        var bag = ServerGameState.Inventories[inventories.InventoryId];
        TestServer.OnServer(() => bag.InventorySlots[0] = ItemInstanceSController.CreateNewItemInstance("material:wheat", 2, Guid.NewGuid(), bag.Id));
        NetworkManager.SendMessage("player-died", new PlayerDiedMessage { PlayerId = ann.Login.PlayerId, DeathPosition = ann.Character.Position }, (byte)RiptideServer.MessageType.Event);
        // Ann dies where she stands, and the grave id comes from Bob's update.
        Guid graveId = bob.WaitForMessage<UpdatePlayersGraveMessage>("update-players-grave").GraveEntityId;
        var grave = ServerGameState.Inventories[Guid.Parse(ServerGameState.PlayerGraves[graveId].Parameters!["inventory_id"])];

        if (lootAll)
        {
            // Loot-all works directly on the server's inventory models, with the character's
            // equipment inventory passed along and EquipmentFirst as the strategy.
            SimpleInventoryManager.LootAll(new SimpleInventory { Model = grave }, new SimpleInventory { Model = bag },
                new SimpleInventory { Model = ServerGameState.Inventories[inventories.EquipmentInventoryId] }, LootAllStrategy.EquipmentFirst);
        }
        else
        {
            // As SimpleInventoryManager.ItemSwapAction sends a drag from the grave's slot to the bag's.
            NetworkManager.SendMessage("inventory-apply-delta", new InventoryApplyDeltaMessage { Action = InventoryDeltaEngine.SwapSlots(grave, 0, bag, 0).Action });
        }

        // Either way, the emptied grave is removed from both the entity map and the graves map,
        // and its removal is broadcast.
        Assert.Equal(graveId, bob.WaitForMessage<RemovePlayersGraveMessage>("remove-players-grave").GraveEntityId);
        Assert.DoesNotContain(graveId, ServerGameState.Entities.Keys);
        Assert.DoesNotContain(graveId, ServerGameState.PlayerGraves.Keys);
    }

    [Fact]
    public void APlayerWhoJoinsIsToldWhereTheKeptGravesLie()
    {
        using var server = new TestServer();
        // The grave is stored on the server before Bob joins, and its world id is a new one that
        // no world has, so the join must report the grave exactly as it is stored.
        var grave = new ServerEntityModel { Id = Guid.NewGuid(), BaseId = EntityIds.PlayerGrave, WorldId = Guid.NewGuid(), Position = new Vector3(48, 80, 0) };
        TestServer.OnServer(() => ServerGameState.PlayerGraves[grave.Id] = grave);

        using var bob = PlayClient.JoinOther(server);

        var told = bob.WaitForMessage<UpdatePlayersGraveMessage>("update-players-grave");
        Assert.Equal((grave.Id, grave.Position, grave.WorldId), (told.GraveEntityId, told.Position, told.WorldId));
    }

    [Fact]
    public void APlayerGoingIntoAnInteriorStandsThereForTheOthersAndLoadsItsEntities()
    {
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        // The interior is registered on the server, and one minor loot chest is spawned into it.
        var interior = new WorldModel { Id = Guid.NewGuid(), Type = WorldModel.WorldType.Interior, Interior = WorldModel.InteriorType.Building };
        ServerEntityModel? chest = null;
        TestServer.OnServer(() =>
        {
            ServerGameState.Worlds[interior.Id] = interior;
            chest = EntitySController.SpawnEntity(new SpawnEntityArgs { Id = Guid.NewGuid(), BaseId = EntityIds.LootChestMinor, WorldId = interior.Id });
        });

        // As WorldManager.MovePlayerToWorldAndPosition and InteriorService.GetInteriorData ask.
        NetworkManager.SendMessage("player-switch-world", new PlayerSwitchWorldMessage { NewWorldId = interior.Id, Position = new Vector3(64, 64, 0) }, 2);
        InteriorDataGetResponse? data = null;
        // The request's callback stores the response, and Pump keeps processing until it arrives.
        NetworkManager.Get<InteriorDataGetResponse>("get-interior-data", new InteriorDataGetRequest { WorldId = interior.Id }, response => data = response, 4f);
        PlayClient.Pump(() => data != null);

        // The chest is the only entity that the interior's data returns.
        Assert.Equal(chest!.Id, Assert.Single(data!.Value.Entities).Id);
        var switched = bob.WaitForMessage<PlayerSwitchedWorldMessage>("player-switched-world");
        Assert.Equal((ann.Login.PlayerId, interior.Id), (switched.PlayerId, switched.NewWorldId));
        // The server's record of Ann's character now places her in the interior world.
        Assert.Equal(interior.Id, ServerRunState.LoggedInPlayerCharacters[ann.Character.EntityId].Character.WorldId);
    }

    [Fact]
    public void APlayerTeleportsToTheMiddleOfTheBuilding()
    {
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        // The tile bounds start at tile (10, 20) and span 4 by 2 tiles, so the middle is tile (12,
        // 21); multiplied by TileSize, that is the position waited for.
        var altar = new BuildingSimulationModel { InstanceModel = { Id = Guid.NewGuid(), TileBounds = new Rectangle(10, 20, 4, 2) } };
        TestServer.OnServer(() => ServerGameState.Buildings[altar.InstanceModel.Id] = altar);
        try
        {
            PlayerService.SendTeleport(new TeleportMessage { TargetBuildingId = altar.InstanceModel.Id });

            var character = ServerRunState.LoggedInPlayerCharacters[ann.Character.EntityId].Character;
            PlayClient.Pump(() => character.Position == new Vector3(12 * SharedGlobals.TileSize, 21 * SharedGlobals.TileSize, 0));
        }
        finally
        {
            // The building is removed on the server even if the wait fails, because other tests
            // share the server state.
            TestServer.OnServer(() => ServerGameState.Buildings.Remove(altar.InstanceModel.Id));
        }
    }
}
