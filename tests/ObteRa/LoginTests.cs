/*
 * Drives a password-protected test server through two real clients to check the login flow end to
 * end. The first client checks its version, is refused with a wrong password, then logs in. Its
 * spawn position, the world list, its three inventories and the first chunk are then checked. A
 * second client then logs in, and the first client sees its join, its move and its disconnect as
 * pushed messages. The order of the steps matters, because the first client must already be in
 * before the second joins.
 */
using Tests.Shared;
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.MessageModels.Chunks;
using ObteRa.MessageModels.PlayerCharacters;
using ObteRa.MessageModels.Players;
using ObteRa.Models.Worlds;
using ObteRa.ServerServices;
using Shared;
using Shared.Models.Items;
using Shared.Models.Player;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class LoginTests
{
    /// <summary>
    /// Builds a login message whose character name matches the account name. Every call gets fresh
    /// entity and inventory ids, so two calls never collide. The inventory array is the default
    /// size with no items in it, and money is 12.
    /// </summary>
    private static LoginModelMessage Login(string name, string? password = null) => new()
    {
        Name = name,
        Password = password,
        ViewArea = new Point(42, 36),
        CharacterInfo = new PlayerLoginModel
        {
            Character = new PlayerCharacterModel
            {
                Name = name,
                EntityId = Guid.NewGuid(),
                CharacterInventoryModel = new CharacterInventoryModel
                {
                    InventoryId = Guid.NewGuid(), EquipmentInventoryId = Guid.NewGuid(), SecondaryEquipmentInventoryId = Guid.NewGuid(),
                },
            },
            Inventory = new ItemInstanceModel[SharedGlobals.DefaultInventorySize],
            Money = 12,
        },
    };

    [Fact]
    public void AClientOfTheSameVersionLogsInAtTheSpawnAndReceivesTheGameStateTheWorldsChunksItsInventoriesAndOthersMoves()
    {
        using var server = new TestServer("secret");
        WorldModel outside = ServerRunState.OutsideWorld!;
        // The expected spawn is the centre of the spawn tile in world units. For example, a spawn
        // tile of (3, 4) with a tile size of 16 gives (56, 72, 0).
        Vector3 spawn = new((ServerGameState.SpawnTile.ToVector2() + new Vector2(0.5f)) * SharedGlobals.TileSize, 0);
        using var first = new TestClient(server);
        using var second = new TestClient(server);

        var version = Assert.IsType<CheckVersionResponse>(first.Get("check-version", new CheckVersionRequest { Version = GameplayGlobals.Version }));
        Assert.True(version.Compatible);
        Assert.True(version.IsPasswordProtected);
        // A wrong password gets the byte 5 back instead of a login response.
        Assert.Equal((byte)5, first.Get("user-login", Login("Ann", "wrong")));

        var login = Assert.IsType<LoginResponseMessage>(first.Get("user-login", Login("Ann", "secret")));
        PlayerCharacterModel ann = Assert.Single(login.FullGameState.Players, p => p.PlayerId == login.PlayerId).Model.Character;
        Assert.Equal(outside.Id, ann.WorldId);
        Assert.Equal(spawn, ann.Position);
        Assert.Equal(outside.Id, login.FullGameState.OutsideWorldId);
        Assert.Contains(outside.Id, login.FullGameState.Worlds.Keys);
        var inventories = Assert.IsType<GetCharacterInventoryResponse>(first.Get("player-characters-get-character-inventory", new GetCharacterInventoryMessage { PlayerCharacterId = ann.EntityId }));
        Assert.Equal(12UL, inventories.InventoryModel.Money);
        Assert.Equal(15, inventories.EquipmentInventoryModel.InventorySlots.Length);
        Assert.Equal(ann.CharacterInventoryModel.TrashId, inventories.TrashInventoryModel.Id);

        var chunk = Assert.IsType<ChunkDataMessage>(first.Get("get-chunk", new Point(0, 0)));
        Point chunkSize = ServerRunState.ServerChunkedWorld.ChunkSize;
        // A chunk carries one extra row and one extra column of tiles, so a 16 by 16 chunk would
        // send 289. Tile 1 of chunk (0, 0) is world tile (1, 0), so the tiles run along x first.
        Assert.Equal((chunkSize.X + 1) * (chunkSize.Y + 1), chunk.Tiles.Length);
        Assert.Equal(ServerGameState.WorldTiles[1, 0], chunk.Tiles[1]);

        var bob = Assert.IsType<LoginResponseMessage>(second.Get("user-login", Login("Bob", "secret")));
        Assert.Equal(2, bob.FullGameState.Players.Length);
        Assert.Equal("Bob", first.WaitForMessage<ServerPlayerMessage>("player-joined").Model.Character.Name);
        second.Send("player-update", new PlayerUpdateMessage { Position = new Vector3(5, 6, 0) });
        PlayerUpdateMessage moved = Assert.Single(first.WaitForMessage<PlayerUpdatesMessage>("player-updates").Messages);
        Assert.Equal((bob.PlayerId, new Vector3(5, 6, 0)), (moved.PlayerId, moved.Position));

        // Disposing the second client is what disconnects it. The first client is told Bob's
        // player id, and the server drops him from its joined players.
        second.Dispose();
        Assert.Equal(bob.PlayerId, first.WaitForMessage<int>("player-disconnected"));
        Assert.DoesNotContain(bob.PlayerId, PlayerServerService.JoinedPlayers.Keys);
    }
}
