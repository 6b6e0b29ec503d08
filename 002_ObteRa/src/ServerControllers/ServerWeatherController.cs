using ObteRa.Database;
using ObteRa.ServerManagers;
using Shared.Models.Weather;

namespace ObteRa.ServerControllers;

/// <summary>
/// The weathers of the game state: spawned, moved and taken away. Each update a weather drifts
/// with its velocity and ages; one whose life is over goes, unless it is kept until taken away.
/// A removal is made at the next update, so weathers may be removed while they are gone through.
/// </summary>
public static class ServerWeatherController
{
    private static readonly HashSet<Guid> ToRemove = new();
    private static readonly Dictionary<Guid, IServerWeatherController> Controllers = new();

    /// <summary>
    /// Null when a weather of that id already stands.
    /// </summary>
    public static WeatherInstanceModel? SpawnWeather(string weatherDataId, Vector2 position, float radius1, float radius2, Vector2 velocity,
        float duration, Guid weatherInstanceId, bool doNotAutoRemove)
    {
        if (ServerGameState.Weathers.ContainsKey(weatherInstanceId))
        {
            return null;
        }

        var weather = new WeatherInstanceModel
        {
            Id = weatherInstanceId,
            WeatherId = weatherDataId,
            LifeLength = duration,
            DoNotAutoRemove = doNotAutoRemove,
            Position = position,
            Velocity = velocity,
            Size = new Vector2(radius1, radius2),
        };
        ServerGameState.Weathers[weather.Id] = weather;
        ToRemove.Remove(weather.Id);
        if (ServerWeatherDataBase.TryGetWeatherData(weatherDataId, out var data) && data.GetWeatherController?.Invoke() is { } controller)
        {
            Controllers[weather.Id] = controller;
        }

        return weather;
    }

    public static bool MoveWeather(Guid weatherInstanceId, Vector2 position)
    {
        if (!ServerGameState.Weathers.TryGetValue(weatherInstanceId, out var weather) || ToRemove.Contains(weatherInstanceId))
        {
            return false;
        }

        weather.Position = position;
        return true;
    }

    public static bool RemoveWeather(Guid weatherInstanceId)
    {
        return ServerGameState.Weathers.ContainsKey(weatherInstanceId) && ToRemove.Add(weatherInstanceId);
    }

    public static void Update(float dt)
    {
        foreach (WeatherInstanceModel weather in ServerGameState.Weathers.Values)
        {
            weather.Position += weather.Velocity * dt;
            weather.Timer += dt;
            if (Controllers.TryGetValue(weather.Id, out var controller))
            {
                controller.Update(weather, dt);
            }

            if (!weather.DoNotAutoRemove && weather.LifeLength >= 0 && weather.Timer >= weather.LifeLength)
            {
                WeatherServerManager.RemoveWeather(weather.Id, true);
            }
        }

        foreach (Guid id in ToRemove)
        {
            ServerGameState.Weathers.Remove(id);
            Controllers.Remove(id);
        }

        ToRemove.Clear();
    }
}
