using Shared.Models.Weather;

namespace ObteRa;

/// <summary>
/// What a kind of weather does on the server while it stands (its data makes one for each
/// weather spawned).
/// </summary>
public interface IServerWeatherController
{
    void Update(WeatherInstanceModel weather, float dt);
}
