/*
 * Carries the full model of a weather instance to spawn.
 */
using Shared.Models.Weather;

namespace ObteRa.MessageModels.Weather;

public class SpawnWeatherMessage
{
    public WeatherInstanceModel Weather;
}
