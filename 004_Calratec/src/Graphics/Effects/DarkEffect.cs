/*
 * Darkens the scene with a shader lit by point lights. GetEffect merges lights queued through
 * AddLightSource with lights it gathers from light-emitting world entities, projectiles and
 * particles. It converts their positions to viewport-relative coordinates and uploads them with
 * their colours. The queue is cleared after each upload, so manually added lights must be re-added
 * before every GetEffect call.
 */
using Calratec.Combat;
using Calratec.GameModels;
using Calratec.World;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework.Graphics;
using Shared.Combat.Projectiles;
using Shared.Entity.Components;

namespace Calratec.Graphics.Effects;

public class DarkEffect : AbstractEffect
{
    /// <summary>
    /// Fixed length of the shader's light arrays; lights beyond this count in a frame are dropped,
    /// and unused slots stay zeroed.
    /// </summary>
    public static readonly int SourceCount = 96;
    private readonly Effect _shader;
    /// <summary>
    /// IsDone reports this flag, so the effect stays active until something sets it.
    /// </summary>
    public bool Done = false;
    public readonly List<LightSource> LightSources = [];

    public DarkEffect(CandideEngine game)
        : base()
    {
        _shader = game.Content.Load<Effect>("effects/DarkEffect");
    }

    public void AddLightSource(float x, float y, float radius)
    {
        LightSources.Add(new LightSource(new(x, y), radius));
    }

    public void AddLightSource(Vector2 position, float radius)
    {
        LightSources.Add(new LightSource(position, radius));
    }

    public void AddLightSource(Vector2 position, float radius, Vector3 color)
    {
        LightSources.Add(new LightSource(position, radius, color));
    }

    public override Effect GetEffect(CandideEngine game, GameTime gameTime)
    {
        float width = game.GraphicsDevice.Viewport.Width;
        float height = game.GraphicsDevice.Viewport.Height;

        float xscale = game.Camera.XScale;
        float yscale = game.Camera.YScale;

        float xoff = game.Camera.CurrentX;
        float yoff = game.Camera.CurrentY;

        // Maps world positions as pos * ratio + ratioo = 0.5 + (pos - camera) * scale / size; e.g.
        // width 800, XScale 2, CurrentX 100, x 200 gives 0.0025*200 + 0.25 = 0.75.
        Vector2 ratio = new(xscale / width, yscale / height);
        Vector2 ratioo = new(0.5f - (xoff * ratio.X), 0.5f - (yoff * ratio.Y));

        foreach (var entity in OldInteriorWorldHandler.MainWorld.EntitySystem.GetEntityWrappers())
        {
            if (entity.Mask.HasFlags(Component.EmitsLight))
            {
                AddLightSource(entity.Position2, entity.LightSourceRadius, entity.LightSourceColor);
            }
        }

        ClientProjectileSystem ecs = GameState.ProjectileSystem;
        for (int i = 0; i < ecs.MaxProjectileCount; i++)
        {
            if (ecs.Mask[i].HasFlags(ProjectileMask.Lightsource))
            {
                AddLightSource(
                    ecs.Position[i].Vector.ToVector2(),
                    ecs.LightSourceComponent[i].Radius,
                    ecs.LightSourceComponent[i].Color
                );
            }
        }

        for (int i = 0; i < ParticleSystem.MaxParticleCount; i++)
        {
            if (ParticleSystem.Mask[i].HasFlags(ParticleMasks.Lightsource))
            {
                AddLightSource(
                    ParticleSystem.Position[i].Vector.ToVector2(),
                    ParticleSystem.LightSourceComponent[i].Radius,
                    ParticleSystem.LightSourceComponent[i].Color

                );
            }
        }

        Vector3[] colors = new Vector3[SourceCount];
        Vector3[] sources = new Vector3[SourceCount];

        // Queue order decides which lights survive the cap: manual lights come first, then
        // entities, projectiles and particles.
        for (int i = 0; i < SourceCount && i < LightSources.Count; i++)
        {
            // Position goes into x and y, and the radius goes unscaled into z.
            sources[i] = new Vector3(LightSources[i].Position * ratio + ratioo, LightSources[i].Radius);
            colors[i] = LightSources[i].Color;
        }

        _shader.Parameters["sources"].SetValue(sources);
        _shader.Parameters["colors"].SetValue(colors);
        _shader.Parameters["darkColor"].SetValue(new Vector3(0f, 0f, 0.3f));
        _shader.Parameters["widthHeightRatio"].SetValue(height / width);

        // Without this, gathered lights would pile up again on every frame.
        LightSources.Clear();

        return _shader;
    }

    internal override bool IsDone()
    {
        return Done;
    }
}
