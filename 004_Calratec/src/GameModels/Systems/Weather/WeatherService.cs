/*
 * Connects network events to WeatherController: each handler is bound to an EventBus topic and
 * passes its message fields on unchanged.
 */
using ObteRa.EventBus;
using ObteRa.MessageModels.Weather;
using Calratec.Multiplayer.Network;

namespace Calratec.GameModels.Systems.Weather;

public class WeatherService
{
    [EventBus("spawn-weather")]
    public static void OnReceive_SpawnWeather(SpawnWeatherMessage msg)
    {
        WeatherController.SpawnWeather(msg.Weather);
    }
    
    [EventBus("remove-weather")]
    public static void OnReceive_RemoveWeather(RemoveWeatherMessage msg)
    {
        WeatherController.RemoveWeather(msg.WeatherId, msg.FadeOut);
    }
    
    [EventBus("move-weather")]
    public static void OnReceive_MoveWeather(MoveWeatherMessage msg)
    {
        WeatherController.MoveWeather(msg.WeatherId, msg.Position);
    }

    /// <summary>
    /// Only sends the message; nothing here changes local weather state.
    /// </summary>
    public static void SendCheatWeather(CheatWeatherMessage msg)
    {
        NetworkManager.SendMessage("cheat-weather", msg);
    }
}
