/*
 * Provides spawners for dust and stone-debris particles. Each spawner fills one particle's slots
 * in the shared ParticleSystem arrays: position, lifetime, sprite, animation, velocity and, where
 * used, gravity and friction. The mask written for a particle chooses which of those slots the
 * particle system acts on. The dust spawners compute TimeScale as MaxLifeLength divided by the
 * wanted duration. The debris spawner keeps TimeScale at 1 with a length of 60. Initialization
 * only sets State to -1, and the unload and world-load hooks do nothing.
 */
using System;
using DorleZa.Shared.Graphics;
using Shared.Entity.Base;
using Calratec.Graphics;
using DorleZa.Shared.Helpers;

namespace Calratec.Entities.Controllers.Legacy;

internal class GiantHandController : AbstractController
{
    private static readonly SpriteSheet DustParticleSheet = Content.SpriteSheet("media/particles/dust1", 32, 32);
    private static readonly SpriteSheet StoneParticleSheet = Content.SpriteSheet("media/particles/stone_dungeon_wall_particles", 32, 32);
    private static readonly SpriteSheet DustSpriteSheet = Content.SpriteSheet("media/sprites/dust1", 32, 32);
    private static readonly FrameAnimation DustAnimation = new([0, 1, 2, 3, 4, 5, 6, 7], 0.07f);
    private static readonly SpriteSheet Dust2SpriteSheet = Content.SpriteSheet("media/particles/dust2", 32, 32);
    private static readonly FrameAnimation Dust2Animation = new([0, 1, 2, 3, 4, 5, 6, 7, 8, 9], 1f);
    private static readonly SpriteSheet Dust3SpriteSheet = Content.SpriteSheet("media/particles/dust3", 16, 16);
    private static readonly FrameAnimation Dust3Animation = new([0, 1, 2, 3, 4, 5, 6, 7, 8, 9], 1f);

    private float _triggerDistance = 64;
    private float _amountMoved;
    private Vector3 _startingPosition;

    private bool _destroyedWall;

    public override void EntityInitialize()
    {
        State = -1;
    }

    private void SpawnDustParticle(Vector3 position, Vector3 velocity, bool vertical, float duration)
    {
        // For example, a duration of 0.5 gives a TimeScale of 20 against the life length of 10.
        var timeScale = 10 / duration;
        var maxLength = 10;
        var random = Globals.ParticleRandom;
        var particle = ParticleSystem.NewParticle();
        // This mask enables only velocity and animation, with no friction or gravity.
        ParticleSystem.Mask[particle] = ParticleMasks.Velocity | ParticleMasks.Animated;
        ParticleSystem.Position[particle] = new Position { Vector = position };
        ParticleSystem.General[particle] = new General { TimeScale = timeScale, MaxLifeLength = maxLength };
        // The starting frame is 2 to 9, because Next excludes its upper bound, and the frame
        // drives the Dust2 animation.
        ParticleSystem.Drawable[particle] = new Drawable
        {
            Color = Vector4.One,
            SortOffset = 0,
            Sprite = Dust2SpriteSheet,
            Frame = random.Next(2, 10),
            Offset = new Vector3(0, 0, 0),
            Vertical = vertical,
        };
        ParticleSystem.Animation[particle] = new ParticleAnimation { FrameAnimation = Dust2Animation, TimeScale = 1f };
        ParticleSystem.Velocity[particle] = new Velocity
        {
            Vector = velocity,
        };
    }

    private void SpawnDust2Particle(Vector3 position, Vector3 velocity)
    {
        // The duration ranges from 0.48 to 0.84 seconds; for example, 0.6 gives a TimeScale of
        // about 16.7.
        var duration = 0.6f * RandomHelper.NextFloat(Globals.ParticleRandom, 0.8f, 1.4f);
        var maxLength = 10;
        var timeScale = maxLength / duration;
        var random = Globals.ParticleRandom;
        var particle = ParticleSystem.NewParticle();
        ParticleSystem.Mask[particle] =
            ParticleMasks.Velocity | ParticleMasks.Animated | ParticleMasks.Friction;
        ParticleSystem.Position[particle] = new Position { Vector = position };
        ParticleSystem.General[particle] = new General { TimeScale = timeScale, MaxLifeLength = maxLength };
        ParticleSystem.Drawable[particle] = new Drawable
        {
            Color = Vector4.One,
            SortOffset = 0,
            Sprite = Dust3SpriteSheet,
            Frame = random.Next(2, 10),
            Offset = new Vector3(0, 0, 0),
            Vertical = true,
        };
        ParticleSystem.Animation[particle] = new ParticleAnimation { FrameAnimation = Dust3Animation, TimeScale = 1f };
        ParticleSystem.Velocity[particle] = new Velocity
        {
            Vector = velocity,
        };

        // Air friction of 60 slows these puffs after their initial push, unlike the frictionless
        // particles from SpawnDustParticle.
        ParticleSystem.Friction[particle] = new Friction
        {
            AirFriction = 60,
        };
    }

    private void SpawnWallParticle(Vector3 position, Vector3 velocity, bool bigBlocks)
    {
        var random = Globals.ParticleRandom;
        var particle = ParticleSystem.NewParticle();
        ParticleSystem.Position[particle] = new Position { Vector = position };
        ParticleSystem.General[particle] = new General { TimeScale = 1f, MaxLifeLength = 60 };

        // Big blocks allow frames 0 to 10, others 2 to 10. A 0 or 1 is rerolled over 0 to 4, so
        // frames 0 or 1 end up with a 2/11 times 2/5 = 4/55 chance.
        var sprite = bigBlocks ? random.Next(0, 11) : random.Next(2, 11);
        if (sprite is 0 or 1)
        {
            sprite = random.Next(0, 5);
        }

        ParticleSystem.Drawable[particle] = new Drawable
        {
            Color = Vector4.One,
            SortOffset = 0,
            Sprite = StoneParticleSheet,
            Frame = sprite,
            Offset = new Vector3(0, 1, 0),
            Vertical = false,
        };
        // Debris collides, falls under gravity, can be pushed and feels friction.
        ParticleSystem.Mask[particle] = ParticleMasks.Velocity | ParticleMasks.Drawable
                                                               | ParticleMasks.Pushable | ParticleMasks.Collision
                                                               | ParticleMasks.Gravity | ParticleMasks.Friction;

        var horizontalVelocityStrength = RandomHelper.NextFloat(random, 10f, 130f);
        var horizontalVelocityAngle = RandomHelper.NextDouble(random, 0.0, Math.PI * 2.0);
        // The velocity is the given velocity plus a random horizontal push of 10 to 130 at a
        // random angle, plus an upward push of 10 to 40.
        ParticleSystem.Velocity[particle] = new Velocity
        {
            Vector = velocity
                     + horizontalVelocityStrength * new Vector3(
                         (float)Math.Cos(horizontalVelocityAngle),
                         (float)Math.Sin(horizontalVelocityAngle),
                         0.0f)
                     + Vector3.UnitZ * RandomHelper.NextFloat(random, 10, 40),
        };

        ParticleSystem.Gravity[particle] = new Gravity
        {
            GravityScale = 1,
        };
        ParticleSystem.Friction[particle] = new Friction
        {
            GroundFriction = 960,
            AirFriction = 0,
        };

        // Frames 0 and 1 cannot be pushed and also get air friction of 120.
        if (sprite is 0 or 1)
        {
            ParticleSystem.Mask[particle].RemoveFlag(ParticleMasks.Pushable);
            ParticleSystem.Friction[particle].GroundFriction = 960;
            ParticleSystem.Friction[particle].AirFriction = 120;
        }
    }

    public override void EntityUnload()
    {
    }

    public override void WorldLoad()
    {
    }
}
