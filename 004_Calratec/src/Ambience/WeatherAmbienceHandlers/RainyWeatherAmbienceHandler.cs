/*
 * Rain weather profile. OnUpdate keeps one rain emitter on the camera and spawns more drops as the
 * fade strength rises. The getters return fixed values for every hour: a bluish ambient, grey sun
 * and moon at 0.6, light curve 0.2, wind 2 and wetness 0.45.
 */
using Calratec.Particles;
using Calratec.Database;
using Calratec.UserSettings;
using DorleZa.Shared.Models.Particle.SpawnArea;
using Microsoft.Xna.Framework;

namespace Calratec.Ambience.WeatherAmbienceHandlers;

public class RainyWeatherAmbienceHandler : IBiomeAmbience
{
    public void OnUpdate(float dt)
    {
        // Builds the emitter on the first update from the "rain_spawner" data. If that data is
        // absent, nothing spawns and the lookup repeats on the next update.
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

        // The spawn area covers twice the viewport in world units. For example, 1920 pixels at
        // camera scale 2 gives 1920. The cast below requires the data's spawn area to be a
        // CubeSpawnArea.
        Vector3 spawnArea = new Vector3(
            Globals.GraphicsDevice.Viewport.Width * 2 / Globals.CameraScale,
            Globals.GraphicsDevice.Viewport.Height * 2 / Globals.CameraScale,
            1f
        );
        ((CubeSpawnArea)_rainEmitter.SpawnArea).SetSize(spawnArea);
        // Uses SmoothStep from 1 to 4, then truncates. Strength 0 gives 1, 0.5 gives 2 (from 2.5),
        // and 1 gives 4.
        _rainEmitter.AmountSpawned = (int)MathHelper.SmoothStep(1f, 4f, FadeHandler.Strength);
        _rainEmitter.Offset = Vector3.Zero;
        _rainEmitter.Position.X = Globals.Game.Camera.CurrentX + 32;
        _rainEmitter.Position.Y = Globals.Game.Camera.CurrentY;
        _rainEmitter.Position.Z = 256;
        // Time is scaled by the user's particle setting, so a lower setting advances the emitter
        // more slowly.
        _rainEmitter.Update(dt * GameUserSettings.GraphicsSettings.ParticlesScale);
    }

    public Vector3 GetAmbientColor(float hour)
    {
        return new Vector3(0.9f, 0.9f, 1f);
    }

    public (Vector3 Color, Vector3 SunDirection) GetSunColorAndDirection(float hour)
    {
        return (new Vector3(0.6f), Vector3.Zero);
    }

    public (Vector3 Color, Vector3 MoonDirection) GetMoonColorAndDirection(float hour)
    {
        return (new Vector3(0.6f), Vector3.Zero);
    }

    public float GetTimeBasedLightCurve(float hour)
    {
        return 0.2f;
    }

    public float GetWind(float hour)
    {
        return 2;
    }

    public float GetWetness(float hour)
    {
        return 0.45f;
    }

    public FadeHandler FadeHandler { get; } = new FadeHandler();

    public static readonly RainyWeatherAmbienceHandler Instance = new();

    /// <summary>
    /// Static, so all instances of this class share it once it is created.
    /// </summary>
    private static ParticleEmitter _rainEmitter;
}
