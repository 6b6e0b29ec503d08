using ObteRa.MessageModels.PlayerCharacters;
using ObteRa.Models.Dungeons;
using ObteRa.Server;
using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using ObteRa.SyncStrategies;
using Shared.Entity;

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
            if (!location.Rooms.ContainsKey(grave.WorldId) || ServerGameState.Entities.ContainsKey(grave.Id))
            {
                continue;
            }

            EntitySController.SpawnEntity(new SpawnEntityArgs
            {
                Id = grave.Id,
                BaseId = grave.BaseId,
                EntityType = grave.EntityType,
                WorldId = grave.WorldId,
                Position = grave.Position,
                Direction = grave.Direction,
                Parameters = grave.Parameters,
            });
            BaseServer.Instance.SendHostMessage("update-players-grave", new UpdatePlayersGraveMessage
            {
                GraveEntityId = grave.Id,
                Position = grave.Position,
                WorldId = grave.WorldId,
            }, SyncStrategy.SendToAll);
        }
    }
}
