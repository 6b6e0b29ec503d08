/*
 * Thunderstorm weather profile. OnUpdate runs a rain emitter on the camera whose drop count climbs
 * to 16 with fade strength. The getters return fixed values for every hour: a dark bluish ambient,
 * sun and moon at 0.5, light curve 0.35, wind 3 and wetness 0.48.
 */
using Calratec.Particles;
using Calratec.Database;
using Calratec.UserSettings;
using DorleZa.Shared.Models.Particle.SpawnArea;
using Microsoft.Xna.Framework;

namespace Calratec.Ambience.WeatherAmbienceHandlers;

public class ThunderWeatherAmbienceHandler : IBiomeAmbience
{
    public void OnUpdate(float dt)
    {
        // Builds the emitter on the first update from the "rain_spawner" data. If that data is
        // missing, the method returns and tries again on the next update.
        if (_rainEmitter == null)
        {
            var rainEmitterData = ParticleEmitterDataBase.GetParticleEmitterDataOrNull("rain_spawner");
            if (rainEmitterData == null)
            {
                return;
            }

            _rainEmitter = new ParticleEmitter(rainEmitterData);
            _rainEmitter.TimeBetweenSpawns = 0.016566668f;
        }

        // The spawn area covers twice the viewport in world units. The cast requires the data's
        // spawn area to be a CubeSpawnArea.
        Vector3 spawnArea = new Vector3(
            Globals.GraphicsDevice.Viewport.Width * 2 / Globals.CameraScale,
            Globals.GraphicsDevice.Viewport.Height * 2 / Globals.CameraScale,
            1f
        );
        ((CubeSpawnArea)_rainEmitter.SpawnArea).SetSize(spawnArea);
        // Uses SmoothStep from 1 to 16, then truncates. Strength 0.5 gives 8.5, so 8 drops, and
        // full strength gives 16.
        _rainEmitter.AmountSpawned = (int)MathHelper.SmoothStep(1f, 16f, FadeHandler.Strength);
        _rainEmitter.Offset = Vector3.Zero;
        _rainEmitter.Position.X = Globals.Game.Camera.CurrentX + 32;
        _rainEmitter.Position.Y = Globals.Game.Camera.CurrentY;
        _rainEmitter.Position.Z = 256;
        // Advances the emitter by dt scaled by the user's particle setting.
        _rainEmitter.Update(dt * GameUserSettings.GraphicsSettings.ParticlesScale);
    }

    public Vector3 GetAmbientColor(float hour)
    {
        return new Vector3(0.6f, 0.6f, 0.8f);
    }

    public (Vector3 Color, Vector3 SunDirection) GetSunColorAndDirection(float hour)
    {
        return (new Vector3(0.5f), Vector3.Zero);
    }

    public (Vector3 Color, Vector3 MoonDirection) GetMoonColorAndDirection(float hour)
    {
        return (new Vector3(0.5f), Vector3.Zero);
    }

    public float GetTimeBasedLightCurve(float hour)
    {
        return 0.35f;
    }

    public float GetWind(float hour)
    {
        return 3;
    }

    public float GetWetness(float hour)
    {
        return 0.48f;
    }

    public FadeHandler FadeHandler { get; } = new FadeHandler();

    public static readonly ThunderWeatherAmbienceHandler Instance = new();

    /// <summary>
    /// This static emitter is separate from RainyWeatherAmbienceHandler's, so each class keeps its
    /// own.
    /// </summary>
    private static ParticleEmitter _rainEmitter;
}
