using ObteRa.Entities;
using ObteRa.MessageModels.PlayerCharacters;
using ObteRa.MessageModels.Players;
using ObteRa.Models.Player;
using ObteRa.Models.Dungeons;
using ObteRa.Server;
using ObteRa.Server.Network;
using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using ObteRa.SyncStrategies;
using Shared;
using Shared.Entity;
using Shared.Models.Items;
using Shared.Models.Player;

namespace ObteRa.ServerManagers;

/// <summary>
/// The joined players, by what they do in the world.
/// </summary>
public static class PlayerServerManager
{
    /// <summary>
    /// The joined player whose character the entity is; null for any other entity.
    /// </summary>
    public static ServerJoinedPlayerModel? GetPlayerFromEntity(EntityWrapper? entity)
    {
        return entity == null ? null : PlayerServerService.JoinedPlayers.Values.FirstOrDefault(player => player.EntityId == entity.Id);
    }

    /// <summary>
    /// Places the players' graves that lie in the dungeon's rooms (a room's world id is its id)
    /// into those worlds, and tells the players where each lies. A grave that already stands in
    /// its world is left there, so a reset room's graves come back without doubling the others.
    /// </summary>
    public static void LoadInPlayerGravesInDungeon(DungeonLocationModel location)
    {
        foreach (var grave in ServerGameState.PlayerGraves.Values)
        {
            if (location.Rooms.ContainsKey(grave.WorldId) && !ServerGameState.Entities.ContainsKey(grave.Id))
            {
                PlaceGrave(grave);
            }
        }
    }

    /// <summary>
    /// Where a player starts, and respawns: the middle of the outside world's spawn tile.
    /// </summary>
    public static Vector3 SpawnPosition => new((ServerGameState.SpawnTile.ToVector2() + new Vector2(0.5f)) * ServerGameState.Config.TileSize.ToVector2(), 0);

    /// <summary>
    /// A player died where it stood: what its bag held goes into a grave there (none when the bag
    /// was empty), kept in the game state and placed in its world, and it respawns at the spawn of
    /// the outside world, everyone told.
    /// </summary>
    public static void PlayerDied(ServerPlayerCharacter player, Vector3 deathPosition)
    {
        PlayerCharacterModel character = player.Character;
        if (ServerGameState.TryGetInventory(character.CharacterInventoryModel.InventoryId, out var bag)
            && SimpleInventoryServerManager.DumpInventoryContentIntoNewLootOnlyInventory(false, bag, character.Name) is { } loot)
        {
            var grave = new ServerEntityModel
            {
                Id = Guid.NewGuid(), BaseId = EntityIds.PlayerGrave, EntityType = EntityType.SceneObject, WorldId = character.WorldId,
                Position = deathPosition, Parameters = new Dictionary<string, string> { ["inventory_id"] = loot.Id.ToString() },
            };
            ServerGameState.PlayerGraves[grave.Id] = grave;
            PlaceGrave(grave);
        }

        Guid outside = ServerRunState.OutsideWorld?.Id ?? character.WorldId;
        Vector3 spawn = SpawnPosition;
        MovePlayer(player, outside, spawn);
        BaseServer.Instance.SendHostMessage("respawn-player",
            new RespawnPlayerMessage { PlayerId = character.PlayerId, WorldId = outside, Position = spawn }, SyncStrategy.SendToAll);
    }

    /// <summary>
    /// The player's character now stands at the place of the world, and its body in the server's
    /// simulation goes along into that world's.
    /// </summary>
    public static void MovePlayer(ServerPlayerCharacter player, Guid worldId, Vector3 position)
    {
        PlayerCharacterModel character = player.Character;
        character.Position = position;
        if (ServerGameState.Entities.TryGetValue(character.EntityId, out var body))
        {
            body.Position = position;
            if (body.WorldId != worldId)
            {
                ServerEntitySystemManager.RemoveEntity(body, new EntityRemoveInfo { RemoveType = EntityRemoveType.ChangingWorld });
                body.WorldId = worldId;
                ServerEntitySystemManager.TryAddEntity(body);
            }
            else if (body.EntityWrapper is { Removed: false } wrapper)
            {
                wrapper.Position = position;
            }
        }

        character.WorldId = worldId;
    }

    /// <summary>
    /// A grave whose inventory is emptied goes, from the game state and its world, and the players
    /// are told (their world maps drop it).
    /// </summary>
    public static void RemoveGraveIfEmptied(SharedInventoryModel inventory)
    {
        if (!inventory.IsEmpty() || ServerGameState.PlayerGraves.Values.FirstOrDefault(grave => grave.Parameters?.GetValueOrDefault("inventory_id") == inventory.Id.ToString()) is not { } grave)
        {
            return;
        }

        ServerGameState.PlayerGraves.Remove(grave.Id);
        EntityServerManager.RemoveEntity(grave.Id, new EntityRemoveInfo { RemoveType = EntityRemoveType.Looted });
        BaseServer.Instance.SendHostMessage("remove-players-grave", new RemovePlayersGraveMessage { GraveEntityId = grave.Id }, SyncStrategy.SendToAll);
    }

    /// <summary>
    /// The kept grave stands in its world again, and the players are told where it lies.
    /// </summary>
    private static void PlaceGrave(ServerEntityModel grave)
    {
        EntityServerManager.SpawnEntity(new SpawnEntityArgs
        {
            Id = grave.Id,
            BaseId = grave.BaseId,
            EntityType = grave.EntityType,
            WorldId = grave.WorldId,
            Position = grave.Position,
            Direction = grave.Direction,
            Parameters = grave.Parameters,
        });
        BaseServer.Instance.SendHostMessage("update-players-grave", GraveMessage(grave), SyncStrategy.SendToAll);
    }

    /// <summary>
    /// A joining player's client clears its world map's markers: it is told where each kept grave lies.
    /// </summary>
    public static void SendKeptGraves(ConnectedPeer peer)
    {
        foreach (var grave in ServerGameState.PlayerGraves.Values)
        {
            BaseServer.Instance.SendHostMessageToPeer("update-players-grave", GraveMessage(grave), peer);
        }
    }

    private static UpdatePlayersGraveMessage GraveMessage(ServerEntityModel grave) => new()
    {
        GraveEntityId = grave.Id,
        Position = grave.Position,
        WorldId = grave.WorldId,
    };
}
