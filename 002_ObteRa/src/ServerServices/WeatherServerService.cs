/*
 * Spawns, moves and removals of weather are broadcast to every peer, each in its own message type
 * under a fixed event name. A cheat request is forwarded to WeatherServerManager only when the
 * game config enables cheats.
 */
using ObteRa.EventBus;
using ObteRa.MessageModels.Weather;
using ObteRa.Server;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;
using Shared.Models.Weather;

namespace ObteRa.ServerServices;

/// <summary>
/// The weathers as the players are told of them, and the weather cheat.
/// </summary>
public static class WeatherServerService
{
    public static void Send_SpawnWeather(WeatherInstanceModel weather)
    {
        BaseServer.Instance.SendHostMessage("spawn-weather", new SpawnWeatherMessage { Weather = weather }, SyncStrategy.SendToAll);
    }

    public static void Send_MoveWeather(Guid weatherId, Vector2 position)
    {
        BaseServer.Instance.SendHostMessage("move-weather", new MoveWeatherMessage { WeatherId = weatherId, Position = position }, SyncStrategy.SendToAll);
    }

    public static void Send_RemoveWeather(Guid weatherId, bool fadeOut)
    {
        BaseServer.Instance.SendHostMessage("remove-weather", new RemoveWeatherMessage { WeatherId = weatherId, FadeOut = fadeOut }, SyncStrategy.SendToAll);
    }

    [EventBus("cheat-weather")]
    public static void OnReceive_CheatWeather(CheatWeatherMessage msg)
    {
        // When cheats are disabled the request is dropped with no reply.
        if (!ServerGameState.Config.CheatsEnabled)
        {
            return;
        }

        // The two literal zeros fill fixed positions in CheatWeather's argument list, and the
        // message's velocity goes last.
        WeatherServerManager.CheatWeather(msg.WeatherId, msg.Position, msg.ClearOtherWeather, 0f, 0f, msg.Velocity);
    }
}
