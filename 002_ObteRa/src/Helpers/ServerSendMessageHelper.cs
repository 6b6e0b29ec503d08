using DorleZa.Shared.Helpers;
using ObteRa.MessageModels;
using ObteRa.SyncStrategies;

namespace ObteRa.Helpers;

/// <summary>
/// Messages that the server sends to the players near a place.
/// </summary>
public static class ServerSendMessageHelper
{
    /// <summary>
    /// The players who have the place loaded hear the sound event there.
    /// </summary>
    public static void PlaySoundOnPosition(Vector3 position, Guid worldId, string fmodEventName)
    {
        Server.BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("play-sfx-on-position",
            new PlaySfxOnPositionMessage { FmodEventName = fmodEventName, Position = position }, position.ToVector2(), SyncStrategy.SendToAll, worldId);
    }
}
