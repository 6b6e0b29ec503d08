using ObteRa.EventBus;
using ObteRa.Game;
using ObteRa.MessageModels;
using ObteRa.Server;
using ObteRa.ServerSystems;
using ObteRa.SyncStrategies;

namespace ObteRa.ServerServices;

/// <summary>
/// The game's clock, its config and its debug flag, as a player's terminal changes them: the
/// server keeps the change and tells every player.
/// </summary>
public static class GameStateServerService
{
    [EventBus("set-time")]
    public static void OnReceive_SetTime(TimeMessage message)
    {
        TimeServerSystem.SetTime(message.Time);
        BaseServer.Instance.SendHostMessage("set-time", message, SyncStrategy.SendToAll);
    }

    [EventBus("update-gameconfig")]
    public static void OnReceive_UpdateGameConfig(GameConfig config)
    {
        ServerGameState.Config = config;
        BaseServer.Instance.SendHostMessage("update-gameconfig", config, SyncStrategy.SendToAll);
    }

    /// <summary>
    /// A player opened the terminal: the game and the player's character had debug activated.
    /// </summary>
    [EventBus("debug-activated")]
    public static void OnReceive_DebugActivated(bool activated)
    {
        ServerGameState.HadDebugActivated = true;
        if (ServerGlobals.CurrentPlayerCharacter is { } player)
        {
            player.Character.HadDebugActivated = true;
        }

        BaseServer.Instance.SendHostMessage("debug-activated", activated, SyncStrategy.SendToAll);
    }
}
