/*
 * Gives the volcanic biome embers and dust from its own particle builders, the standard sun and
 * moon, and a constant light curve of 1. The ambient color comes from a lazily built HSL table,
 * pulled strongly toward a fixed RGB color and darkened. Each builder takes a particle slot, sets
 * the mask of components, then fills the component arrays for that slot. It places the particle at
 * a random point inside the camera's hit box.
 */
using System;
using Calratec.Ambience.WeatherAmbienceHandlers;
using Calratec.GameModels;
using Calratec.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Vector3 = Microsoft.Xna.Framework.Vector3;

namespace Calratec.Ambience.BiomeAmbienceHandlers;

public class VolcanicBiomeAmbienceHandler : IBiomeAmbience
{
    public static readonly VolcanicBiomeAmbienceHandler Instance = new VolcanicBiomeAmbienceHandler();
    public FadeHandler FadeHandler { get; } = new(null);

    /// <summary>
    /// Hue, saturation, lightness (ish)
    /// </summary>
    public static Vector3[] TimeColors;

    public void OnUpdate(float dt)
    {
        // Embers get 12 and dust gets 4, both scaled by the fade strength, so embers come three
        // times as often.
        EffectHelper.SpawnParticles(dt, 12 * FadeHandler.Strength, SpawnEmber);
        EffectHelper.SpawnParticles(dt, 4 * FadeHandler.Strength, DustParticle);
    }

    public Vector3 GetAmbientColor(float hour)
    {
        hour = hour.Mod(24);

        // Same values as the plains table, but held in this class's own static field and built on
        // the first call.
        if (TimeColors == null)
        {
            var main = new Vector3(0.15277778f, 0.300f, 0.698f);
            var main2 = new Vector3(0.6388889f, 0.679f, 0.540f);
            var transition1_2 = new Vector3(0.072222225f, 0.746f, 0.659f);

            TimeColors = new[]
            {
                main2, main2, main2, main2, main2, main2, main2, main2, main2,
                new Vector3(0.0016666667f, 0.230f, 0.580f),
                new Vector3(0.06277778f, 0.530f, 0.580f),
                ColorHelper.HslLerp(new Vector3(0.07388889f, 0.730f, 0.580f), main, 0.5f),
                main, main, main, main, main, main, main, main, main, main,
                main, main, main, main, main, main, main, main, main, main,
                main, main, main, main, main, main, main, main, main, main,
                ColorHelper.HslLerp(main, transition1_2, 0.5f),

                transition1_2,
                new Vector3(0f, 0.220f, 0.580f),
                main2, main2, main2,
            };
        }

        hour *= 2; // two colors per hour
        int former = (int)hour;
        int latter = (int)(hour + 1) % TimeColors.Length;
        float timePassed = hour - former;

        var c1 = TimeColors[former];
        var c2 = TimeColors[latter];

        var col = c1.HslLerp(c2, timePassed);

        // Keeps 25% of the table color, takes 75% of (199, 51, 62)/255, then scales everything by
        // 0.75. The fixed part alone contributes about (0.439, 0.113, 0.137), and the table color
        // ends with a weight of only 0.1875.
        return Vector3.Lerp(col.Hsl2RgbVector3(), new Vector3(199, 51, 62) / 255, 0.75f)*0.75f;
    }

    public (Vector3 Color, Vector3 SunDirection) GetSunColorAndDirection(float hour)
    {
        var lol = StandardBiomeAmbienceHandler.GetSunColorAndDirection(hour);
            
        var color = lol.Color;
        var direction = lol.SunDirection;

        return (color, direction);
    }

    public (Vector3 Color, Vector3 MoonDirection) GetMoonColorAndDirection(float hour)
    {
        var lol = StandardBiomeAmbienceHandler.GetMoonColorAndDirection(hour);
            
        var color = lol.Color;
        var direction = lol.MoonDirection;

        return (color, direction);
    }

    /// <summary>
    /// Constant 1 whatever the hour.
    /// </summary>
    public float GetTimeBasedLightCurve(float hour) => 1;

    public static void SpawnEmber()
    {
        // rand and Globals.ParticleRandom are the same generator.
        var rand = Globals.ParticleRandom;
            
        // p is the slot that indexes each component array below.
        int p = ParticleSystem.NewParticle();

        ParticleSystem.Mask[p] =
            ParticleMasks.Drawable |
            ParticleMasks.Fade |
            ParticleMasks.Acceleration |
            ParticleMasks.Gravity |
            ParticleMasks.Friction |
            ParticleMasks.Temperature |
            ParticleMasks.Floaty;

        // Lifetime is 2, with a time scale of 0.255 to 0.345, that is 0.85 to 1.15 times 0.3.
        ParticleSystem.General[p] = new General()
        {
            MaxLifeLength = 2,
            TimeScale = Globals.ParticleRandom.NextFloat(0.85f, 1.15f) * 0.3f
        };

        ParticleSystem.Drawable[p] = new Drawable()
        {
            Color = new Vector4(1, 1, 1, 1),
            Frame = 0,
            Sprite = AmbientParticleSystem.FireSparkSheet,
            Vertical = true,
        };

        ParticleSystem.Fade[p] = new Fade()
        {
            Type = Fade.FadeType.FadeInAndOut,
            FadeTime = 0.1f,
        };

        // Picks a uniform random point inside the camera hit box.
        var point = Globals.Game.Camera.HitBox.TopLeft + Globals.Game.Camera.HitBox.Size * new Microsoft.Xna.Framework.Vector2(
            Globals.ParticleRandom.NextSingle(), Globals.ParticleRandom.NextSingle());

        // Height z is 36 to 64. Y also gets z added, and X is moved 64 to the left.
        float z = 36 + Globals.ParticleRandom.NextSingle() * 28;

        var vec3 = new Microsoft.Xna.Framework.Vector3(
                point.X - 64,
                point.Y + z,
                z);

        ParticleSystem.Position[p] = new Position()
        {
            Vector = vec3,
            Angle = rand.NextFloat() * MathHelper.Pi * 2,
        };

        // X is -11 times GameState.Wind and Z is 8. With Wind 1, the acceleration is (-11, 0, 8)
        // and the starting velocity is (0, 0, 16) + 4 * wind = (-44, 0, 48).
        var wind = new Microsoft.Xna.Framework.Vector3(-GameState.Wind * 11, 0, 8);

        ParticleSystem.Velocity[p] = new Velocity()
        {
            Vector = new Vector3(0, 0, 16) + wind * 4,
        };
        // Spin acceleration is 3 to 6 in magnitude, and a coin flip picks its sign.
        float angAcc = rand.NextFloat(3, 6);

        if (rand.NextSingle() < 0.5f)
            angAcc *= -1;

        ParticleSystem.Acceleration[p] = new AccelerationComponent()
        {
            Acceleration = wind,
            AngleAcc = angAcc,
        };

        // The Floaty motion gets a random angle, a distance of 5 to 10 and a starting time from
        // -10000 to 10000.
        ParticleSystem.Floaty[p] = new FloatyComponent()
        {
            Angle = rand.NextFloat() * MathHelper.TwoPi,
            Distance = rand.NextFloat(5, 10),
            Time = rand.NextFloat(-10000, 10000)
        };

        ParticleSystem.Temperature[p] = new TemperatureComponent() { };

        // Gravity scale lies between -0.1 and 0.1, so an ember may sink or rise slightly.
        ParticleSystem.Gravity[p] = new Gravity()
        {
            GravityScale = rand.NextFloat(-0.1f, 0.1f)
        };

        // Air friction of 16 with no ground friction.
        ParticleSystem.Friction[p] = new Friction()
        {
            GroundFriction = 0,
            AirFriction = 16f,
        };
    }

    /// <summary>
    /// Dust sets only the velocity, drawing and fade flags, with no gravity, friction or
    /// acceleration.
    /// </summary>
    public static void DustParticle()
    {
        int p = ParticleSystem.NewParticle();

        ParticleSystem.Mask[p] =
            ParticleMasks.Velocity |
            ParticleMasks.Drawable |
            ParticleMasks.Fade;

        // Lives for 10 with a time scale of 0.9 to 1.1, and is drawn at half alpha with a random
        // frame.
        ParticleSystem.General[p] = new General()
        {
            MaxLifeLength = 10,
            TimeScale = Globals.ParticleRandom.NextFloat(0.9f, 1.1f)
        };

        ParticleSystem.Drawable[p] = new Drawable()
        {
            Color = new Vector4(1, 1, 1, 0.5f),
            Frame = Globals.ParticleRandom.Next(0, 6),
            Sprite = AmbientParticleSystem.DustParticles,
            Vertical = true,
        };

        ParticleSystem.Fade[p] = new Fade()
        {
            Type = Fade.FadeType.FadeInAndOut,
            FadeTime = 1,
        };

        var point = Globals.Game.Camera.HitBox.TopLeft + Globals.Game.Camera.HitBox.Size * new Microsoft.Xna.Framework.Vector2(
            Globals.ParticleRandom.NextSingle(), Globals.ParticleRandom.NextSingle());

        // z is 8 to 56 and is also added to Y; unlike embers, X is not shifted.
        float z = 8 + Globals.ParticleRandom.NextSingle() * 48;

        var vec3 = new Microsoft.Xna.Framework.Vector3(
            point.X,
            point.Y + z,
            z);

        ParticleSystem.Position[p] = new Position()
        {
            Vector = vec3,
        };

        // Velocity is a random vector from RandomHelper scaled by 16.
        ParticleSystem.Velocity[p] = new Velocity()
        {
            Vector = RandomHelper.NextVector3(Globals.ParticleRandom) * 16,
        };
    }
}
