/*
 * Tests that weathers drift by their velocity and expire when their lifetime ends, except those
 * spawned with doNotAutoRemove. The test works on the static ServerGameState.Weathers, which it
 * resets first, so it runs in the shared-data collection.
 */
using Tests.Shared;
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class WeatherTests
{
    [Fact]
    public void AWeatherDriftsUntilItsLifeIsOverUnlessItIsKept()
    {
        ServerGameState.Weathers = new();
        var passing = WeatherServerManager.SpawnWeather("weather:rain", new Vector2(100, 100), 50, 50, 1f, new Vector2(10, 0));
        var kept = WeatherServerManager.SpawnWeather("weather:fog", Vector2.Zero, 50, 50, 1f, Vector2.Zero, Guid.NewGuid(), doNotAutoRemove: true);
        Assert.NotNull(passing);
        // Spawning with an id that is already in use returns null.
        Assert.Null(WeatherServerManager.SpawnWeather("weather:rain", Vector2.Zero, 1, 1, 1f, Vector2.Zero, passing.Id));

        ServerWeatherController.Update(0.5f);
        // Drift after 0.5 s at (10, 0) per second is +5 on x.
        Assert.Equal(new Vector2(105, 100), passing.Position);
        ServerWeatherController.Update(0.6f);
        // After 1.1 s in total, the 1-second lifetime has run out.
        Assert.False(ServerGameState.Weathers.ContainsKey(passing.Id));
        Assert.True(ServerGameState.Weathers.ContainsKey(kept!.Id));

        // A kept weather leaves only through explicit removal; after it and one update, the map is
        // empty.
        WeatherServerManager.RemoveWeather(kept.Id, false);
        ServerWeatherController.Update(0.1f);
        Assert.Empty(ServerGameState.Weathers);
    }
}
