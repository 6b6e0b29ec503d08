/*
 * Gives interiors dust particles, no sun color, and an ambient color taken from the current
 * interior world's lighting settings.
 */
using Calratec.Graphics;
using Calratec.World;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;

namespace Calratec.Ambience.BiomeAmbienceHandlers;

public class InteriorAmbienceHandler : IBiomeAmbience
{
    public static InteriorAmbienceHandler Instance = new InteriorAmbienceHandler();
    public FadeHandler FadeHandler { get; } = new(null);

    public void OnUpdate(float dt)
    {
        AmbientParticleSystem.SpawnDustParticles(dt, FadeHandler.Strength);
    }

    public Vector3 GetAmbientColor(float hour)
    {
        hour = hour.Mod(24);

        // In interior mode this blends from Ambient to NightAmbient by the standard light curve,
        // which is 0 from hour 5.15 to 21. A locked time replaces the hour after the Mod wrap.
        // Other modes get a flat 0.7 grey.
        if (WorldHandler.Mode == WorldHandler.WorldMode.Interior)
        {
            var lightingProperties = InteriorWorldHandler.World.SharedWorld.LightingProperties;

            if (lightingProperties.LockTime)
                hour = lightingProperties.Hour;

            return Color.Lerp(lightingProperties.Ambient, lightingProperties.NightAmbient, StandardBiomeAmbienceHandler.GetTimeBasedLightCurve(hour)).ToVector3();
        }

        return new Vector3(0.7f, 0.7f, 0.7f);
    }
    public (Vector3 Color, Vector3 SunDirection) GetSunColorAndDirection(float hour)
    {
        // Sun color is zero at every hour and the direction is Vector3.One.
        return (Vector3.Zero, Vector3.One);
    }
}
