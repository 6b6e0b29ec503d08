/*
 * Cheat that places weather by id at a position with a velocity, and can clear other weather
 * first.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Weather;

public class CheatWeatherMessage
{
    public string WeatherId;
    public Vector2 Position;
    public Vector2 Velocity;
    public bool ClearOtherWeather;
}
