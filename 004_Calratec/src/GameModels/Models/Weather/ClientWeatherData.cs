/*
 * Describes one weather type for the client: its required id, an optional display name, a factory
 * for its ambience controller, an ambience handler and an ambience event name.
 */
using System;
using Calratec.Ambience;
using Calratec.Ambience.WeatherAmbienceHandlers;
using Shared.Text;

namespace Calratec.GameModels.Models.Weather;

public class ClientWeatherData
{
    public required string WeatherId;
    public StringId? Name;

    public Func<IWeatherAmbienceController> CreateController; 
    public IBiomeAmbience AmbienceHandler;
    public string AmbienceEvent;
}
