/*
 * Stores the server's game time and, when time moves forward, tells the weather controller how
 * much was skipped, scaled by the server time scale and the configured day-night speed multiplier.
 * A backward or equal time only overwrites the clock.
 */
using System;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Systems.Weather;
using ObteRa.ServerSystems;

namespace Calratec.GameModels.Controllers;

public static class TimeController
{
    //Called from server
    public static void SetTime(DateTime time)
    {
        var oldTime = GameState.Time;
        GameState.Time = time;

        if (oldTime < time)
        {
            WeatherController.TimeSkipped(time - oldTime,
                TimeServerSystem.TimeScale * GameState.Config.DayNightCycleSpeedMultiplier);
        }
    }
}
