/*
 * Gives the ghost town a fixed look: a constant ambient color, one dim color for both sun and moon
 * on the standard paths, a fixed light curve, wind and wetness, dust with faint ghost fireflies,
 * and a drifting fog. DrawOverTiles sets the fog up on its first call. On each call it then moves
 * the fog, sets its transparency from the fade strength and queues it on the deferred renderer.
 */
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Calratec.Ambience.WeatherAmbienceHandlers;
using Calratec.Graphics;
using Calratec.World;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Ambience.BiomeAmbienceHandlers;

public class GhostTownBiomeAmbienceHandler : IBiomeAmbience
{
    public static readonly GhostTownBiomeAmbienceHandler Instance = new GhostTownBiomeAmbienceHandler();

    public FadeHandler FadeHandler { get; } = new(null);
        
    public void OnUpdate(float dt)
    {
        AmbientParticleSystem.SpawnDustParticles(dt, FadeHandler.Strength);
        // Ghost fireflies spawn at a third of the fade strength.
        AmbientParticleSystem.SpawnGhostFireflies(dt, FadeHandler.Strength*0.33f);
    }
    
    public Vector3 GetAmbientColor(float hour)
    {
        return new Vector3(0.255f, 0.213f, 0.395f);
    }

    public (Vector3 Color, Vector3 SunDirection) GetSunColorAndDirection(float hour)
    {
        // Only the direction comes from the standard handler; its color, which is zero outside the
        // sun's window, is replaced.
        var dir = StandardBiomeAmbienceHandler.GetSunColorAndDirection(hour).SunDirection;
        // Sun and moon share this color scaled to 30%, so it stays the same at every hour.
        return (new Vector3(0f, 0.912f, 0.483f) * 0.3f, dir);
    }

    public (Vector3 Color, Vector3 MoonDirection) GetMoonColorAndDirection(float hour)
    {
        var direction = StandardBiomeAmbienceHandler.GetMoonColorAndDirection(hour).MoonDirection;
        return (new Vector3(0f, 0.912f, 0.483f) * 0.3f, direction);
    }

    public float GetTimeBasedLightCurve(float hour) => 1;

    public float GetWind(float hour) => 1;

    public float GetWetness(float hour) => 0.38f;

    public FogInstance Fog;
    /// <summary>
    /// Set on the first DrawOverTiles call so the fog setup runs once; Base is assigned before
    /// Initialize and the other settings after it.
    /// </summary>
    public bool FogInitialized = false;
    public void DrawOverTiles(SpriteBatch cameraBatch, in Matrix cameraScaleMatrix)
    {
        if (!FogInitialized)
        {
            FogInitialized = true;
            Fog.Base = FogBase.Shared;
            Fog.Initialize();
            // The area is 512 * 16 * 16 = 131072 per axis, and the base position is 125 * 16 * 16
            // = 32000 per axis.
            Fog.Area = new Vector2(512 * 16, 512 * 16) * 16;
            Fog.CustomColor = new Vector4(0.1f, 0.4f, 0.3f, 1);
            Fog.FogFadeDistance = 48;
            Fog.FogHeight = 22;
            Fog.Position = new Vector2(125 * 16, 125 * 16) * 16;
        }

                
        // Each call offsets the fixed position by flicker values of total game time. Y uses time
        // shifted by 5782, so X and Y do not move in step.
        Fog.Position = new Vector2(125 * 16, 125 * 16) * 16 + new Vector2(EffectHelper.FlickerHelper((float)Globals.GameTime.TotalGameTime.TotalSeconds, 0.0007f, 8000), EffectHelper.FlickerHelper((float)Globals.GameTime.TotalGameTime.TotalSeconds - 5782, 0.0007f, 8000));
        Fog.FogTransparency = FadeHandler.Strength * 0.3f;
                
        // The fog is queued again on every call.
        DeferredRenderer.ImmediateFogs.Add(Fog);

        // Added rather than assigned, so each call adds 0.04 times the strength.
        DeferredRenderer.SubtractTempAmount += 0.04f*FadeHandler.Strength;
    }

    public void DrawOverScreen(SpriteBatch batch)
    {
        
    }

    public void DrawOverWorld(SpriteBatch batch)
    {
        
    }
}
