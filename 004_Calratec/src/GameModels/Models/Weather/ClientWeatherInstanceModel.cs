/*
 * Pairs a live weather instance with its ambience controller, a flag for whether an ambience
 * handler exists, and a mutable strength.
 */
using Calratec.Ambience.WeatherAmbienceHandlers;
using Shared.Models.Weather;

namespace Calratec.GameModels.Models.Weather;

public class ClientWeatherInstanceModel
{
    public required WeatherInstanceModel Model;
    public required IWeatherAmbienceController Controller;
    public required bool HasAmbienceHandler;
    public float Strength;
}
