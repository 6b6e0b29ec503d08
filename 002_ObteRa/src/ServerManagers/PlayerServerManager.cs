using ObteRa.ServerServices;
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
}
