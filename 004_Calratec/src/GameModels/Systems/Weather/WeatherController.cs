/*
 * Keeps GameState.Weathers in step with the server. A full sync clears the table and respawns
 * every weather, while spawn, remove and move calls each change one entry by id. Each entry pairs
 * the server model with an optional controller built from client weather data. Time skips age and
 * move all entries at once.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Calratec.Ambience.WeatherAmbienceHandlers;
using ObteRa.ServerServices;
using Calratec.Database;
using Calratec.GameModels.Models.Weather;
using Shared.Models.Weather;

namespace Calratec.GameModels.Systems.Weather;

public static class WeatherController
{
    public static void SyncFullSyncGameState(GetFullGameStateResponse gameStateResponse)
    {
        GameState.Weathers.Clear();

        foreach (var weather in gameStateResponse.Weathers.Values)
        {
            SpawnWeather(weather);
        }
    }
    
    public static void SpawnWeather(WeatherInstanceModel weather)
    {
        // A weather with no client data is left out of the table.
        if (!ClientWeatherDatabase.Data.TryGetValue(weather.WeatherId, out var data))
        {
            WarningHelper.Warning("Missing client data for weather id " + weather.WeatherId);
            return;
        }

        var clientWeather = new ClientWeatherInstanceModel
        {
            Controller = data.CreateController?.Invoke(),
            Model = weather,
            HasAmbienceHandler = data.AmbienceHandler != null
        };
        // The entry is stored before Initialize runs, and it replaces any entry with the same id.
        GameState.Weathers[weather.Id] = clientWeather;

        if (clientWeather.Controller is { } controller)
        {
            controller.Initialize(clientWeather);
        }
    }

    public static void RemoveWeather(Guid weatherId, bool fadeOut)
    {
        if (fadeOut)
        {
            if (GameState.Weathers.TryGetValue(weatherId, out var weather))
            {
                // The fade leaves at most 10 s and never moves the timer back. With LifeLength
                // 100, Timer 30 becomes 90, Timer 4 becomes 96 (4 s left), and Timer 95 is
                // unchanged.
                var time = Math.Min(10, weather.Model.Timer);
                weather.Model.Timer = Math.Max(weather.Model.Timer, weather.Model.LifeLength - time);
            }
        }
        else
        {
            GameState.Weathers.Remove(weatherId);
        }
    }

    public static void MoveWeather(Guid weatherId, Vector2 position)
    {
        if (!GameState.Weathers.TryGetValue(weatherId, out var clientWeather)) return;

        clientWeather.Model.Position = position;
    }

    public static void TimeSkipped(TimeSpan timeSkipped, double realTimeRatio)
    {
        // A zero ratio becomes 0.0001 so the division stays defined. Skipping 60 s at ratio 0.5
        // ages each weather by 120 s.
        if (realTimeRatio == 0) realTimeRatio = 0.0001f;
        var totalSeconds = (float)(timeSkipped / realTimeRatio).TotalSeconds;

        if (totalSeconds <= 0) return;

        foreach (var (id, clientWeather) in GameState.Weathers)
        {
            var model = clientWeather.Model;
            model.Timer += totalSeconds;
            // Expired weathers are removed at once with no fade, and the others drift by velocity
            // over the skipped time.
            if (model.Timer >= model.LifeLength)
            {
                RemoveWeather(id, false);
            }
            else
            {
                model.Position += model.Velocity * totalSeconds;
            }
        }
    }
}
