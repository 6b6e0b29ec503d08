/*
 * Optional per-weather-instance hooks for setup, per-frame update and pre-render work. Each one
 * does nothing by default.
 */
using Calratec.GameModels.Models.Weather;

namespace Calratec.Ambience.WeatherAmbienceHandlers;

public interface IWeatherAmbienceController
{
    void Initialize(ClientWeatherInstanceModel instance)
    {
    }

    void Update(ClientWeatherInstanceModel instance, float dt)
    {
    }

    void BeforeRender(ClientWeatherInstanceModel instance)
    {
    }
}
