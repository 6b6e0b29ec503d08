/*
 * Gives forest areas their ambience. OnUpdate spawns falling leaves, dust and, at night,
 * fireflies, all scaled by the fade strength. DrawOverTiles lays two tiled canopy-shadow layers
 * over the ground, and their opacity also follows the fade. GetAmbientColor blends a lazily built
 * half-hourly HSL table into RGB, as the other biome handlers do. Each leaf is created by
 * SpawnFallingLeafParticle, which EffectHelper.SpawnParticles calls back and which writes one
 * particle slot's components directly.
 */
using Calratec.Graphics;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System;
using Shared;

namespace Calratec.Ambience.BiomeAmbienceHandlers;

public class ForestBiomeAmbienceHandler : IBiomeAmbience
{
    public static readonly ForestBiomeAmbienceHandler Instance = new();

    /// <summary>
    /// Holds 48 HSL triples, one per half hour, filled on first use and shared by every caller. The
    /// lookup requires exactly 48 entries.
    /// </summary>
    public static Vector3[] TimeColors;

    public void OnUpdate(float dt)
    {
        // The leaf rate argument is 8 at full fade and 0 when the biome is faded out.
        EffectHelper.SpawnParticles(dt, 8 * FadeHandler.Strength, SpawnFallingLeafParticle);
        AmbientParticleSystem.SpawnDustParticles(dt, FadeHandler.Strength);
        if (GameModels.Managers.TimeSystem.IsNight)
        {
            AmbientParticleSystem.SpawnFireflies(dt, FadeHandler.Strength);
        }
    }

    /// <summary>
    /// Canopy shadow texture that DrawOverTiles tiles. Its sprite width and height set the tile
    /// step.
    /// </summary>
    public static readonly SpriteSheet LeafyShadows =
        DorleZa.Shared.Content.SpriteSheet("media/autotiles/textures/canopy_shadow_layer2");

    public void DrawOverTiles(SpriteBatch cameraBatch, in Matrix cameraScaleMatrix)
    {
        // QuartIn keeps the shadows faint for most of a fade. A strength of 0.5 gives an alpha of
        // only 0.0625.
        float alpha = FadeHandler.Strength.QuartIn();
        {
            Vector2 startPosition;
            {
                // Negating the camera matrix translation and dividing by its X and Y scale turns
                // the view's screen offset into unscaled units.
                Matrix antiTranslation = cameraScaleMatrix;
                antiTranslation.Translation *= -1;
                startPosition = antiTranslation.Translation.ToVector2() /
                                new Vector2(cameraScaleMatrix.M11, cameraScaleMatrix.M22);
            }
            var cameraOffset = Globals.Game.Camera.CurrentPositionCenter;
            startPosition.X -= cameraOffset.X;
            startPosition.Y -= cameraOffset.Y;
            //first normal

            startPosition.X %= 256;
            // Wrapping by 256 keeps the start within one 256-unit period. C# float remainder keeps
            // the sign, so each component lies between -256 and 256.
            startPosition.Y %= 256;
            // Snaps the tile grid to whole units.
            startPosition.Round();
            Color color = new Color(1, 1, 1, 0.25f * alpha);
            var size = new Vector2(LeafyShadows.SpriteWidth, LeafyShadows.SpriteHeight);
            // Tiles per axis equal the viewport divided by the scaled tile size, rounded up. For
            // example, a 1920-wide viewport at camera scale 2 with 256-wide tiles gives ceil(3.75)
            // = 4.
            double xAmount = Math.Ceiling(cameraBatch.GraphicsDevice.Viewport.Width / (Globals.CameraScale * size.X));
            double yAmount = Math.Ceiling(cameraBatch.GraphicsDevice.Viewport.Height / (Globals.CameraScale * size.Y));
            // Both loops run to their count inclusive, so one extra column and row are drawn past
            // the rounded-up count.
            for (int x = 0; x <= xAmount; x++)
            {
                for (int y = 0; y <= yAmount; y++)
                {
                    cameraBatch.Draw(LeafyShadows.Texture, startPosition + new Vector2(x, y) * size, color);
                }
            }
        }
        {
            //repeat with second layer;
            const float parallaxX = 1f;
            Vector2 startPosition;
            {
                Matrix antiTranslation = cameraScaleMatrix;
                antiTranslation.Translation *= -1;
                startPosition = antiTranslation.Translation.ToVector2() /
                                new Vector2(cameraScaleMatrix.M11, cameraScaleMatrix.M22);
            }
            // Shifts the second layer by 128, half the wrap period, so its tiles sit offset from
            // the first layer's.
            startPosition.X += 128;
            startPosition.Y += 128;
            Vector2 cameraOffset = Globals.Game.Camera.CurrentPositionCenter;
            // With parallaxX at 1, this layer follows the camera at the same rate as the first.
            startPosition.X -= cameraOffset.X * parallaxX;
            startPosition.Y -= cameraOffset.Y * parallaxX;

            startPosition.X %= 256;
            startPosition.Y %= 256;
            startPosition.Round();
            // The second layer is fainter, at 0.1 of the eased alpha against 0.25 for the first.
            Color color = new Color(1, 1, 1, 0.1f * alpha);
            var size = new Vector2(LeafyShadows.SpriteWidth, LeafyShadows.SpriteHeight);
            double xAmount = Math.Ceiling(cameraBatch.GraphicsDevice.Viewport.Width / (Globals.CameraScale * size.X));
            double yAmount = Math.Ceiling(cameraBatch.GraphicsDevice.Viewport.Height / (Globals.CameraScale * size.Y));
            for (int x = 0; x <= xAmount; x++)
            {
                for (int y = 0; y <= yAmount; y++)
                {
                    // Drawn flipped horizontally, so the two layers do not show the same pattern
                    // on top of each other.
                    cameraBatch.Draw(LeafyShadows.Texture, startPosition + new Vector2(x, y) * size, null, color,
                        0, Vector2.Zero, Vector2.One, SpriteEffects.FlipHorizontally, 0f);
                }
            }
        }
    }

    public Vector3 GetAmbientColor(float hour)
    {
        if (TimeColors == null)
        {
            Vector3 day = new Vector3(0.20833333f, 0.45f, 0.6f);
            Vector3 twilight = new Vector3(0.6388889f, 0.679f, 0.34f);
            Vector3 night = new Vector3(0.072222225f, 0.746f, 0.659f);
            TimeColors = new[]
            {
                twilight, //00:00-00:30
                twilight, //00:30-01:00
                twilight, //01:00-01:30
                twilight, //01:30-02:00
                twilight, //02:00-02:30
                twilight, //02:30-03:00
                twilight, //03:00-03:30
                twilight, //03:30-04:00
                twilight, //04:00-04:30

                new Vector3(0.001666667f, 0.23f, 0.58f), //04:30-05:00
                new Vector3(0.06277778f, 0.53f, 0.58f), //05:00-05:30
                ColorHelper.HslLerp(new Vector3(0.07388889f, 0.730f, 0.58f), day, 0.5f), //05:30-06:00
                day, //06:00-06:30
                day, //06:30-07:00
                day, //07:00-07:30
                day, //07:30-08:00
                day, //08:00-08:30
                day, //08:30-09:00
                day, //09:00-09:30
                day, //09:30-10:00
                day, //10:00-10:30
                day, //10:30-11:00
                day, //11:00-11:30
                day, //11:30-12:00
                day, //12:00-12:30
                day, //12:30-13:00
                day, //13:00-13:30
                day, //13:30-14:00
                day, //14:00-14:30
                day, //14:30-15:00
                day, //15:00-15:30
                day, //15:30-16:00
                day, //16:00-16:30
                day, //16:30-17:00
                day, //17:00-17:30
                day, //17:30-18:00
                day, //18:00-18:30
                day, //18:30-19:00
                day, //19:00-19:30
                day, //19:30-20:00
                day, //20:00-20:30
                day, //20:30-21:00
                ColorHelper.HslLerp(day, night, 0.5f), //21:00-21:30
                night, //21:30-22:00
                new Vector3(0f, 0.22f, 0.58f), //22:00-22:30
                twilight, //22:30-23:00
                twilight, //23:00-23:30
                twilight //23:30-24:00
            };
        }

        // Example: hour 21.25 doubles to 42.5, which blends slot 42, the half day-night mix,
        // halfway toward slot 43, night.
        hour = hour.Mod(24);
        hour *= 2; // 0.5 for every unit
        int i = (int)hour;
        int i2 = ((int)(hour + 1)) % TimeColors.Length;

        float amount = hour - i;
        Vector3 c1 = TimeColors[i];
        Vector3 c2 = TimeColors[i2];
        Vector3 ambient = ColorHelper.HslLerp(c1, c2, amount);
        return ColorHelper.Hsl2RgbVector3(ambient.X, ambient.Y, ambient.Z);
    }

    /// <summary>
    /// Sheet cut into 8 by 8 cells, which LeafParticleFrames indexes.
    /// </summary>
    public static readonly SpriteSheet LeafParticles =
        DorleZa.Shared.Content.SpriteSheet("media/particles/variable_particles/leaves1", 8, 8);

    /// <summary>
    /// Holds frame 16 for six steps, steps through 17 to 19 up to 20, holds 20 for five steps, then
    /// steps back down to 17.
    /// </summary>
    private static readonly int[] LeafParticleFrames = new[] { 16, 16, 16, 16, 16, 16, 17, 18, 19, 20, 20, 20, 20, 20, 19, 18, 17 };

    private static void SpawnFallingLeafParticle()
    {
        // NewParticle returns an index. Every component array written below is keyed by it, and
        // Mask lists which components the system uses.
        long index = ParticleSystem.NewParticle();

        ParticleSystem.Mask[index] = ParticleMasks.Velocity | ParticleMasks.Animated | ParticleMasks.Fade |
                                     ParticleMasks.Collision | ParticleMasks.Friction;
        // Each leaf gets a MaxLifeLength of 5 and its own time scale between 0.9 and 1.1, so
        // leaves spawned together do not move in step.
        ParticleSystem.General[index] = new General()
        {
            MaxLifeLength = 5,
            TimeScale = Globals.ParticleRandom.NextFloat(0.9f, 1.1f),
        };
        ParticleSystem.Animation[index] = new ParticleAnimation()
        {
            TimeScale = 0.01f,
            FrameAnimation = new FrameAnimation(LeafParticleFrames, 0.03f),
            AnimateBasedOnMovement = true,
        };
        ParticleSystem.Drawable[index] = new Drawable()
        {
            Color = new Vector4(1, 1, 1, 1),
            Frame = 0,
            Sprite = LeafParticles,
            Vertical = false
        };
        ParticleSystem.Fade[index] = new Fade()
        {
            Type = Fade.FadeType.FadeInAndOut,
            FadeTime = 0.5f,
        };
        // Bounciness 0 and a floor at height 0 mean a landing leaf does not rebound. Friction then
        // applies a GroundFriction of 32.
        ParticleSystem.Collision[index] = new Collision()
        {
            Bounciness = 0,
            FloorHeight = 0,
        };
        ParticleSystem.Friction[index] = new Friction()
        {
            GroundFriction = 32f,
        };
        // Picks a uniformly random point inside the camera hitbox.
        Vector2 position = Globals.Game.Camera.HitBox.TopLeft +
                           Globals.Game.Camera.HitBox.Size *
                           new Vector2(Globals.ParticleRandom.NextSingle(), Globals.ParticleRandom.NextSingle());
        // The start height is 8 to 72, and Y is raised by the same amount that is placed in Z.
        float startHeight = 8 + Globals.ParticleRandom.NextSingle() * 64;
        Vector3 startPosition = new(position.X, position.Y + startHeight, startHeight);
        ParticleSystem.Position[index] = new Position()
        {
            Vector = startPosition
        };
        // The sideways drift of -5 to 5 draws from SharedGlobals.Random rather than
        // ParticleRandom.
        float xVelocity = Shared.SharedGlobals.Random.NextFloat(-5, 5);
        // Falling at 16 per time unit, a leaf starting at height 8 reaches the floor after 0.5
        // units and one at 72 after 4.5, both inside the MaxLifeLength of 5.
        ParticleSystem.Velocity[index] = new Velocity()
        {
            Vector = new Vector3(xVelocity, 0, -16)
        };
    }

    public FadeHandler FadeHandler { get; } = new FadeHandler();
}
