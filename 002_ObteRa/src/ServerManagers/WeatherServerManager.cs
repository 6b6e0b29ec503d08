/*
 * Spawns, moves and removes weather instances and tells clients about each change.
 * ServerWeatherController changes the server state, and a message goes out only when that call
 * succeeds, so clients never hear of a change the server rejected. CheatWeather builds on
 * SpawnWeather and RemoveWeather and fills in defaults.
 */
using System;
using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using Microsoft.Xna.Framework;
using Shared.Models.Weather;

namespace ObteRa.ServerManagers;

public class WeatherServerManager
{
    public static WeatherInstanceModel? SpawnWeather(
        string weatherDataId,
        Vector2 position,
        float radius1,
        float radius2,
        float duration,
        Vector2 velocity,
        Guid weatherInstanceId = default,
        bool doNotAutoRemove = false,
        float timer = 0f)
    {
        // Passing default for the id means "make a new one", so callers may give either a fixed id
        // or none.
        if (weatherInstanceId == default)
            weatherInstanceId = Guid.NewGuid();

        WeatherInstanceModel? weather = ServerWeatherController.SpawnWeather(weatherDataId, position, radius1, radius2, velocity, duration, weatherInstanceId, doNotAutoRemove);

        if (weather == null) return null;

        // The timer is set after creation and before the spawn message is built, so clients
        // receive the starting timer value too.
        weather.Timer = timer;
        
        WeatherServerService.Send_SpawnWeather(weather);

        return weather;
    }

    public static void MoveWeather(
        Guid instanceId,
        Vector2 position)
    {
        if (!ServerWeatherController.MoveWeather(instanceId, position)) return;
        
        WeatherServerService.Send_MoveWeather(instanceId, position);
    }
    
    public static void RemoveWeather(
        Guid instanceId, 
        bool fadeOut = true)
    {
        if (!ServerWeatherController.RemoveWeather(instanceId)) return;

        WeatherServerService.Send_RemoveWeather(instanceId, fadeOut);
    }

    /// <summary>
    /// A radius or duration of 0 is replaced with 1600 or 1200. With clearOtherWeather, any weather
    /// whose centre lies within that radius is removed at once without a fade: with radius 0 →
    /// 1600, a weather 2000 away stays. The new weather uses that radius for both radii and is
    /// spawned with doNotAutoRemove set.
    /// </summary>
    public static void CheatWeather(
        string weatherDataId,
        Vector2 position,
        bool clearOtherWeather,
        float radius,
        float duration,
        Vector2 velocity,
        float timer = 0f)
    {
        if (radius == 0f)
            radius = 1600;
        
        if (duration == 0f)
            duration = 1200;

        if (clearOtherWeather)
        {
            foreach ((_, WeatherInstanceModel weatherModel) in ServerGameState.Weathers)
            {
                if (Vector2.Distance(weatherModel.Position, position) > radius) continue;
                
                RemoveWeather(weatherModel.Id, false);
            }
        }
        
        SpawnWeather(weatherDataId, position, radius, radius, duration, velocity, Guid.NewGuid(), true, timer);
    }
}
