using Calratec.Multiplayer.Network;
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.MessageModels.PlayerCharacters;
using ObteRa.MessageModels.Players;
using ObteRa.Server;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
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
        var bag = ServerGameState.Inventories[ann.Character.CharacterInventoryModel.InventoryId];
        TestServer.OnServer(() => bag.InventorySlots[0] = ItemInstanceSController.CreateNewItemInstance("material:wheat", 2, Guid.NewGuid(), bag.Id));
        var deathPosition = ann.Character.Position + new Vector3(32, 0, 0);

        // As PlayerService.SendLocalPlayerDied tells it, where the player last stood safely.
        NetworkManager.SendMessage("player-died", new PlayerDiedMessage { PlayerId = ann.Login.PlayerId, DeathPosition = deathPosition }, (byte)RiptideServer.MessageType.Event);

        Assert.Equal(ann.Login.PlayerId, bob.WaitForMessage<PlayerDiedMessage>("player-died").PlayerId);
        var grave = bob.WaitForMessage<UpdatePlayersGraveMessage>("update-players-grave");
        Assert.Equal((deathPosition, ann.Character.WorldId), (grave.Position, grave.WorldId));
        var graveInventory = ServerGameState.Inventories[Guid.Parse(ServerGameState.PlayerGraves[grave.GraveEntityId].Parameters!["inventory_id"])];
        Assert.Equal(2, Assert.Single(graveInventory.InventorySlots)!.StackCount);
        Assert.All(bag.InventorySlots, Assert.Null);
        var respawn = bob.WaitForMessage<RespawnPlayerMessage>("respawn-player");
        Assert.Equal((ann.Login.PlayerId, PlayerServerManager.SpawnPosition), (respawn.PlayerId, respawn.Position));
    }
}
