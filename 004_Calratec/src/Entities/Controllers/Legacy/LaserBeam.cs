/*
 * Adds the client-side sound, particles, lighting and projectile blocking for a laser beam whose
 * geometry (Source, Direction, Length, StopPosition and hit flags) comes from SharedLaserBeam.
 * SetShootSparks and SetLength are state toggles: they start or stop the charging and firing
 * sounds, which are created on first use from their configured names. Update runs every frame. It
 * emits start sparks, moves the sounds and calls the base update. Only while the beam has length
 * does it then spawn wall or ground effects, drive the hit sound and destroy projectiles that
 * cross the beam. BeforeRender submits the beam's light, and the static Spawn methods fill
 * per-particle component slots in ParticleSystem.
 */
using System;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Calratec.Graphics;
using Calratec.Combat;
using Calratec.GameModels;
using Calratec.Sound.AudioEvent;
using Calratec.Graphics.VFX;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Shared.Combat.Projectiles;
using Shared.Entity;
using Shared.Entity.Components;
using General = Calratec.Graphics.General;
using Position = Calratec.Graphics.Position;
using Velocity = Calratec.Graphics.Velocity;
using Drawable = Calratec.Graphics.Drawable;

namespace Calratec.Entities.Controllers.Legacy
{
  public class LaserBeam : ObteRa.Entities.Modules.SharedLaserBeam
  {
    public static readonly DorleZa.Shared.Graphics.SpriteSheet LaserTrailSprite = Content.SpriteSheet("media/particles/laser_trail");
    /// <summary>
    /// Sprite sheet drawn by SpawnLaserTrailEffect for the scorch marks left where the beam ends.
    /// </summary>
    public static readonly DorleZa.Shared.Graphics.SpriteSheet LaserTrail2Sprite = Content.SpriteSheet("media/particles/laser_trail2", 5, 5);
    public static readonly DorleZa.Shared.Graphics.SpriteSheet LaserTrail3Sprite = Content.SpriteSheet("media/particles/laser_trail3");
    public static readonly DorleZa.Shared.Graphics.SpriteSheet LaserTrail4Sprite = Content.SpriteSheet("media/particles/laser_trail4");
    /// <summary>
    /// Sprite sheet drawn by SpawnLaserStartEffect for the sparks at the beam's source and at wall
    /// hits.
    /// </summary>
    public static readonly DorleZa.Shared.Graphics.SpriteSheet LaserEffectSprite = Content.SpriteSheet("media/particles/laser_effect", 5, 5);
    /// <summary>
    /// Grows by frame time only while Length is positive, and feeds the flicker and the line
    /// light's pulse time in BeforeRender.
    /// </summary>
    public float EffectTime;
    public float LightStrength;
    /// <summary>
    /// Colour handed to the line light built in BeforeRender; BeamColor is set on the same light.
    /// </summary>
    public Vector3 LightColor;
    public Vector3 BeamColor;
    /// <summary>
    /// When set, beams that end on a wall or on the ground also spawn trail decals.
    /// </summary>
    public bool LeaveTrail;
    public bool ShootSparks;
    /// <summary>
    /// Added to both beam ends only for the light and the on-screen length test in BeforeRender,
    /// not for hits or projectile blocking.
    /// </summary>
    public Vector3 VisualOffset;
    /// <summary>
    /// Each sound stays null until first needed, is then created once, and is reused for later play
    /// and stop calls.
    /// </summary>
    private AudioEvent _laserSourceAudioEvent;
    private AudioEvent _laserChargingAudioEvent;
    private AudioEvent _laserHitWallAudioEvent;
    /// <summary>
    /// An empty name means the matching sound is never created, and every later call on it is
    /// skipped.
    /// </summary>
    public string LaserSourceAudioEventName = "";
    public string LaserChargingAudioEventName = "";
    public string LaserHitWallAudioEventName = "";

    /// <summary>
    /// Returns at once when the value is unchanged, so repeated calls neither restart nor stop the
    /// charging sound; true starts it if it is not already playing, and false stops it.
    /// </summary>
    public void SetShootSparks(bool value, EntityWrapper ownerEntity)
    {
      if ((ShootSparks == value))
      {
        return;
      }

      ShootSparks = value;
      if (value)
      {
        if (((_laserChargingAudioEvent == null)
            || (!_laserChargingAudioEvent.Playing)))
        {
          if (((_laserChargingAudioEvent == null)
              && !string.IsNullOrEmpty(LaserChargingAudioEventName)))
          {
            _laserChargingAudioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs(LaserChargingAudioEventName, false, 1, 1), false, false, ownerEntity);
          }

          _laserChargingAudioEvent?.Play();
        }
      }
      else if (((_laserChargingAudioEvent != null)
                && _laserChargingAudioEvent.Playing))
      {
        _laserChargingAudioEvent.Stop();
      }
    }

    /// <summary>
    /// Length is stored on every call, but the sounds only change state through Playing checks, so
    /// calling this every frame with the same sign is harmless.
    /// </summary>
    public void SetLength(float value, EntityWrapper ownerEntity)
    {
      Length = value;
      if ((value > 0))
      {
        if (((_laserSourceAudioEvent == null)
            || (!_laserSourceAudioEvent.Playing)))
        {
          if (((_laserSourceAudioEvent == null)
              && !string.IsNullOrEmpty(LaserSourceAudioEventName)))
          {
            _laserSourceAudioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs(LaserSourceAudioEventName, false, 1, 1), false, false, ownerEntity);
          }

          _laserSourceAudioEvent?.Play();
          // Stopping the charging sound here hands over from charge-up to firing once the beam
          // gains length.
          _laserChargingAudioEvent?.Stop();
        }
      }
      else if ((value <= 0))
      {
        if (((_laserSourceAudioEvent != null)
             && _laserSourceAudioEvent.Playing))
        {
          _laserSourceAudioEvent.Stop();
          // The hit-wall sound is stopped only when the source sound was playing.
          _laserHitWallAudioEvent?.Stop();
        }
      }
    }

    /// <summary>
    /// The sparks and sound updates run before the length check, so charge-up effects continue
    /// while the beam has no length. Everything after the early return (EffectTime, impact effects,
    /// the hit sound, projectile blocking) runs only once the beam has length.
    /// </summary>
    public override void Update(EntityWrapper sourceEntity)
    {
      if (ShootSparks)
      {
        SpawnLaserStartEffect(Source, Direction);
      }

      _laserChargingAudioEvent?.SetPosition(Source);
      _laserChargingAudioEvent?.Update(sourceEntity.Fdt);
      _laserSourceAudioEvent?.SetPosition(Source);
      _laserSourceAudioEvent?.Update(sourceEntity.Fdt);
      base.Update(sourceEntity);
      if ((Length <= 0))
      {
        return;
      }

      var fdt = sourceEntity.Fdt;
      EffectTime += fdt;
      if ((HitTerrain && !StoppedByEntity))
      {
        // Rotating the wall direction (x, y) to (y, -x) gives its normal; for example, a direction
        // of (1, 0) yields a normal of (0, -1).
        var hitWallDirection = Vector2.Normalize(-TerrainHitParallel);
        Vector2 hitWallNormal = new(hitWallDirection.Y, -hitWallDirection.X);
        EffectHelper.SpawnParticles(fdt, 60, () => SpawnWallSmokeEffect(StopPosition, hitWallNormal));
        EffectHelper.SpawnParticles(fdt, 60, () => SpawnWallHitEffect(StopPosition, hitWallNormal));
        if (LeaveTrail)
        {
          EffectHelper.SpawnParticles(fdt, 60, () => SpawnLaserTrailEffect(StopPosition, hitWallNormal.ToVector3Xy(), hitWallDirection.ToVector3Xz(), Vector3.Up));
        }
      }
      else if ((!StoppedByEntity
                && LeaveTrail
                && Math.Abs((sourceEntity.System.WorldHandler.HeightAtPoint(StopPosition.ToVector2(), StopPosition.Z) - StopPosition.Z)) < 2))
      {
        EffectHelper.SpawnParticles(fdt, 20, () => SpawnWallSmokeEffect(StopPosition, Vector2.Zero));
        // The ground case has no wall normal, so the smoke gets no push and the trail uses fixed
        // axes.
        EffectHelper.SpawnParticles(fdt, 60, () => SpawnLaserTrailEffect(StopPosition, new Vector3(0, 1, 0), new Vector3(0, 0, 1), new Vector3(1, 0, 0)));
      }

      // The hit sound plays while the beam ends on terrain or on an entity. Unlike the other
      // sounds, it is created with sourceEntity rather than an owner entity passed to a setter.
      if ((HitTerrain || StoppedByEntity))
      {
        if (((_laserHitWallAudioEvent == null)
            && !string.IsNullOrEmpty(LaserHitWallAudioEventName)))
        {
          _laserHitWallAudioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs(LaserHitWallAudioEventName, false, 1, 1), false, false, sourceEntity);
        }

        if (((_laserHitWallAudioEvent != null)
            && !_laserHitWallAudioEvent.Playing))
        {
          _laserHitWallAudioEvent.Play();
        }
      }
      else if (((_laserHitWallAudioEvent != null)
                && _laserHitWallAudioEvent.Playing))
      {
        _laserHitWallAudioEvent?.Stop();
      }

      // Position and update run every frame even when the sound is stopped, so it tracks
      // StopPosition as the end point moves.
      _laserHitWallAudioEvent?.SetPosition(StopPosition);
      _laserHitWallAudioEvent?.Update(sourceEntity.Fdt);
      // Runs after base.Update, so blocking uses this frame's StopPosition.
      BlockProjectiles(sourceEntity.Fdt);
    }

    /// <summary>
    /// Scans every projectile slot below HighestActive and removes each projectile whose horizontal
    /// motion this frame crosses the beam segment, playing impact effects at the contact point.
    /// Beams shorter than 8 units block nothing.
    /// </summary>
    private void BlockProjectiles(float dt)
    {
      Vector3 source = Source;
      Vector3 stopPosition = StopPosition;
      if ((Vector3.Distance(source, stopPosition) < 8))
      {
        return;
      }

      var normalize = Direction.ToVector2().NormalizeReturnSafe();
      ClientProjectileSystem projectiles = GameState.ProjectileSystem;
      for (var i = 0; (i < projectiles.HighestActive); i++)
      {
        // A projectile must collide and deal damage to be considered.
        if ((!projectiles.Mask[i].HasFlags(ProjectileMask.Collision | ProjectileMask.Damage)))
        {
          continue;
        }

        // Projectiles with no horizontal speed are skipped; their swept path has no length and
        // their direction could not be normalised.
        Vector3 v = projectiles.Velocity[i].Vector;
        if ((v.ToVector2()
             == new Vector2()))
        {
          continue;
        }

        Vector3 pp = projectiles.Position[i].Vector;
        ProjectileCollision collision = projectiles.Collision[i];
        var height = collision.Shape.Height3D;

        // Vertical filter: the beam's Z span must overlap the projectile's span, padded by 3 units
        // on each side. For example, a beam between Z 10 and 12 still overlaps a projectile at Z 5
        // with height 2, whose padded span is 2 to 10.
        if ((!IntervalHelper.IntervalOverlap(MathF.Min(source.Z, stopPosition.Z), MathF.Max(source.Z, stopPosition.Z), (pp.Z - 3), (pp.Z + height + 3))))
        {
          continue;
        }

        Vector2 pos2D = pp.ToVector2();
        Vector2 pos2DNext = pp.ToVector2() + v.ToVector2() * dt;
        Vector2 vel2D = v.ToVector2().NormalizeReturnSafe();
        // A dot product beyond ±0.993 means the projectile moves within about 7 degrees of the
        // beam's line, and such projectiles are let through. The head-on cutoff is raised by up to
        // 0.5 by a factor taken from the projectile's distance to the source between 40 and 8;
        // when that factor reaches 1 the cutoff becomes -0.493.
        var dotProduct = Vector2.Dot(normalize, vel2D);
        if ((dotProduct > 0.993f) || (dotProduct < -0.993f + CandideMathHelper.From0To1Between(Vector2.Distance(pos2D, source.ToVector2()), 40, 8) * 0.5f))
        {
          continue;
        }

        // Tests the beam segment against the projectile's swept path, treated as a capsule with
        // radius equal to half its bounding box width; t is the fraction along the beam from
        // Source to StopPosition.
        if (!LinearAlgebra.TryFindLineSegmentVsCapsuleIntersection(source.X, source.Y, stopPosition.X, stopPosition.Y, pos2D.X, pos2D.Y, pos2DNext.X, pos2DNext.Y, collision.Shape.BoundingBox.Width / 2f, out var t))
        {
          continue;
        }

        Vector3 contactPoint = Vector3.Lerp(source, stopPosition, t);
        // A cast projectile owned by this peer is also removed from the spell manager, at the
        // contact point; one owned by another peer is only removed locally.
        if ((projectiles.Mask[i].HasFlags(ProjectileMask.Casted) && !projectiles.Cast[i].Spell.OwnedByOtherPeer))
        {
          projectiles.SpellManager.RemoveCastSpell(projectiles.Cast[i].Spell, projectiles.Cast[i].ProjectilePartIndex, contactPoint.ToVector2());
        }

        projectiles.RemoveProjectile(i);
        VfxPlayer.PlaySpacAnimation("vfx_death2", "small2", contactPoint,
                                    new SpacRenderingArgs { Scale = 1, Is3D = false, Horizontal3DPlane = true, TintColor = Vector4.One, AllowAngleOverride = false, Offset = new Vector3(4, 4, 0) },
                                    timeScale: 4f);
        // Seven smoke puffs with no directional push, followed by seven sparks and a one-shot hit
        // sound at the contact point.
        SpawnWallSmokeEffect(contactPoint, Vector2.Zero);
        SpawnWallSmokeEffect(contactPoint, Vector2.Zero);
        SpawnWallSmokeEffect(contactPoint, Vector2.Zero);
        SpawnWallSmokeEffect(contactPoint, Vector2.Zero);
        SpawnWallSmokeEffect(contactPoint, Vector2.Zero);
        SpawnWallSmokeEffect(contactPoint, Vector2.Zero);
        SpawnWallSmokeEffect(contactPoint, Vector2.Zero);
        VfxHelper.SpawnSparks(7, contactPoint);
        SoundPlayer.Play3DEventOneShot("event:/hits/hit_lazer", contactPoint, 1, 1);
      }
    }

    /// <summary>
    /// hitPosition is added to Source, so it is taken as an offset from the beam's source. Frame
    /// time comes from the global game clock because no entity is passed in.
    /// </summary>
    protected override void OnEntityHit(Vector3 hitPosition)
    {
      EffectHelper.SpawnParticles((float)Globals.GameTime.ElapsedGameTime.TotalSeconds, 60, () => SpawnEntityHitSmoke(Source + hitPosition));
    }

    /// <summary>
    /// Returns without drawing when the beam has no length, when StopPosition is still the zero
    /// vector, or when any of Source, StopPosition or Length fails IsWonky. Each call adds one line
    /// light to DeferredRenderer.LineLights.
    /// </summary>
    public void BeforeRender()
    {
      if ((Length <= 0))
      {
        return;
      }

      if (StopPosition
          == new Vector3())
      {
        return;
      }

      if ((Source.IsWonky() || StopPosition.IsWonky() || Length.IsWonky()))
      {
        return;
      }

      EffectHelper.FlickerHelper(EffectTime);
      LineLight lineLight = new(Source + VisualOffset, StopPosition + VisualOffset, LightColor) { PulseFrequency = -3f, PulseStrength = 2.2f, Time = EffectTime, BeamColor = BeamColor };
      DeferredRenderer.LineLights.Add(lineLight);
      // Measures how much of the beam, in screen space, lies inside the camera hit box; the
      // subtract amount is a three-hundredth of that length, capped at 0.1. For example, 15 units
      // inside gives 0.05, and anything from 30 units up gives 0.1.
      var lengthInside = CollisionHelper.GetLineRectangleIntersectionAmount((Source + VisualOffset).ToScreenSpace(), (StopPosition + VisualOffset).ToScreenSpace(), Globals.Game.Camera.HitBox);
      var subtractAmount = Math.Min(0.1f, lengthInside / 300f);
      if (!subtractAmount.IsWonky())
      {
        // Taking the maximum keeps the strongest value when several beams write to the same
        // renderer field.
        DeferredRenderer.SubtractTempAmount = Math.Max(DeferredRenderer.SubtractTempAmount, subtractAmount);
      }
    }

    /// <summary>
    /// Spawns one dark smoke puff: brightness 0 to 0.4, a random horizontal velocity of up to 3
    /// units per axis, and a constant upward acceleration of 4. It lives for 3 with a 3 fade, and
    /// its time scale is jittered by up to 0.2 either side of 1.
    /// </summary>
    public static void SpawnEntityHitSmoke(Vector3 hitPosition)
    {
      int particleIndex = ParticleSystem.NewParticle();
      ParticleSystem.Mask[particleIndex] = ParticleMasks.Animated | ParticleMasks.Fade | ParticleMasks.Acceleration;
      ParticleSystem.General[particleIndex] = new General
      {
        MaxLifeLength = 3,
        TimeScale = 1 + ((RandomHelper.NextFloat(Globals.ParticleRandom) - 0.5f) * 0.4f)
      };
      ParticleSystem.Position[particleIndex] = new Position
      {
        Vector = hitPosition
      };
      ParticleSystem.Velocity[particleIndex] = new Velocity
      {
        Vector = new Vector3(((float)(Globals.ParticleRandom.NextDouble() - .5) * 6), ((float)(Globals.ParticleRandom.NextDouble() - 0.5) * 6), 0)
      };
      ParticleSystem.Drawable[particleIndex] = new Drawable
      {
        Color = new Vector4(Vector3.One * 0.4f * (float)Globals.ParticleRandom.NextDouble(), 1),
        Vertical = true,
        Sprite = ParticleSprites.Blobspin,
        SortOffset = 20
      };
      ParticleSystem.Fade[particleIndex] = new Fade
      {
        FadeTime = 3f
      };
      ParticleSystem.Acceleration[particleIndex] = new AccelerationComponent
      {
        Acceleration = new Vector3(0, 0, 4)
      };
      ParticleSystem.Animation[particleIndex] = new()
      {
        TimeScale = 1 + ((RandomHelper.NextFloat(Globals.ParticleRandom) - 0.5f) * 0.2f),
        AnimateBasedOnMovement = false,
        FrameAnimation = ParticleSprites.BlobspinAnim,
        RemoveOnFinish = false
      };
      // Starts the blob animation at a random frame so that puffs spawned together do not animate
      // in step.
      ParticleSystem.Animation[particleIndex].FrameAnimation.RandomIndex(Globals.ParticleRandom);
    }

    /// <summary>
    /// Reuses the start sparks, aimed along the negated wall normal.
    /// </summary>
    public static void SpawnWallHitEffect(Vector3 hitPosition, Vector2 hitNormal)
    {
      SpawnLaserStartEffect(hitPosition, new Vector3(-hitNormal.X, -hitNormal.Y, 0));
    }

    /// <summary>
    /// Same puff as SpawnEntityHitSmoke but brighter (0 to 1.4), with velocity pushed by twice the
    /// negated normal. Callers passing Vector2.Zero get no push.
    /// </summary>
    public static void SpawnWallSmokeEffect(Vector3 hitPosition, Vector2 hitNormal)
    {
      int particleIndex = ParticleSystem.NewParticle();
      ParticleSystem.Mask[particleIndex] = ParticleMasks.Animated | ParticleMasks.Fade | ParticleMasks.Acceleration;
      ParticleSystem.General[particleIndex] = new General
      {
        MaxLifeLength = 3,
        TimeScale = 1 + ((RandomHelper.NextFloat(Globals.ParticleRandom) - 0.5f) * 0.4f)
      };
      ParticleSystem.Position[particleIndex] = new Position
      {
        Vector = hitPosition
      };
      ParticleSystem.Velocity[particleIndex] = new Velocity
      {
        Vector = new Vector3(((float)(Globals.ParticleRandom.NextDouble() - .5) * 6), ((float)(Globals.ParticleRandom.NextDouble() - 0.5) * 6), 0) - (hitNormal.ToVector3Xy() * 2)
      };
      ParticleSystem.Drawable[particleIndex] = new Drawable
      {
        Color = new Vector4(Vector3.One * 1.4f * (float)Globals.ParticleRandom.NextDouble(), 1),
        Vertical = true,
        Sprite = ParticleSprites.Blobspin,
        SortOffset = 20
      };
      ParticleSystem.Fade[particleIndex] = new Fade
      {
        FadeTime = 3f
      };
      ParticleSystem.Acceleration[particleIndex] = new AccelerationComponent
      {
        Acceleration = new Vector3(0, 0, 4)
      };
      ParticleSystem.Animation[particleIndex] = new()
      {
        TimeScale = 1 + ((RandomHelper.NextFloat(Globals.ParticleRandom) - 0.5f) * 0.2f),
        AnimateBasedOnMovement = false,
        FrameAnimation = ParticleSprites.BlobspinAnim,
        RemoveOnFinish = false
      };
      ParticleSystem.Animation[particleIndex].FrameAnimation.RandomIndex(Globals.ParticleRandom);
    }

    /// <summary>
    /// Spawns one long-lived scorch decal: lifetime 16.5, a 1.5 fade-out, and a temperature of 3300
    /// decaying over 3. hitNormal only offsets the position by 0.1; the orientation comes from the
    /// look-at built from hitTangent and up.
    /// </summary>
    public static void SpawnLaserTrailEffect(Vector3 hitPosition, Vector3 hitNormal, Vector3 hitTangent, Vector3 up)
    {
      DorleZa.Shared.Graphics.SpriteSheet spriteSheet = LaserTrail2Sprite;
      int particleIndex = ParticleSystem.NewParticle();
      ParticleSystem.Mask[particleIndex] = ParticleMasks.Drawable | ParticleMasks.Fade | ParticleMasks.MeshTransform | ParticleMasks.Temperature;
      ParticleSystem.General[particleIndex] = new General
      {
        MaxLifeLength = 16.5f,
        TimeScale = 1
      };
      ParticleSystem.Position[particleIndex] = new Position
      {
        Vector = hitPosition - (hitNormal * 0.1f)
      };
      ParticleSystem.Drawable[particleIndex] = new Drawable
      {
        Color = new Vector4(1, .5f, .3f, 0.5f),
        Frame = 0,
        Vertical = true,
        Sprite = spriteSheet,
        Emissiveness = -0.4f
      };
      ParticleSystem.Fade[particleIndex] = new Fade
      {
        FadeTime = 1.5f,
        Type = Fade.FadeType.FadeOut
      };
      ParticleSystem.Temperature[particleIndex] = new TemperatureComponent
      {
        StartTemperature = 3300
      };
      ParticleSystem.Temperature[particleIndex].SetDecayTime(3f);
      // The sprite-sized scale is converted from horizontal to vertical layout first, then
      // multiplied by the look-at rotation; scale-then-rotate order keeps the sprite's proportions
      // in the decal's own axes.
      Matrix scale = Matrix.CreateScale(spriteSheet.SpriteWidth, spriteSheet.SpriteHeight, spriteSheet.SpriteHeight);
      DeferredRenderer.HorizontalToVertical(ref scale);
      Matrix bookShift = MatrixHelper.CreateLookAt(hitTangent, up);
      Matrix result;
      Matrix.Multiply(ref scale, ref bookShift, out result);
      ParticleSystem.MeshTransform[particleIndex] = new MeshTransformComponent
      {
        Matrix = result
      };
    }

    public static void SpawnLaserStartEffect(Vector3 laserStartPosition, Vector3 direction)
    {
      // Set up a random direction for the ray perpendicular to the ray direction
      Vector3 perp = new(MathF.CopySign(direction.Z, direction.X), MathF.CopySign(direction.Z, direction.Y), -MathF.CopySign(MathF.Abs(direction.X) + MathF.Abs(direction.Y), direction.Z));
      // The vector built above is perpendicular to direction: its dot product works out to |x||z|
      // + |y||z| - |z|(|x| + |y|) = 0. The cross product then gives a second side axis.
      perp.Normalize();
      Vector3 perp2;
      Vector3.Cross(ref direction, ref perp, out perp2);
      var spreadFactor = 0.8f;
      // The random 2D offset is spread across both side axes. It both tilts the spark's flight
      // away from direction and moves its start point 0.75 units sideways.
      Vector2 perpOffset = (Globals.ParticleRandom.NextPointInHollowCircle(0.3f) * spreadFactor);
      Vector3 sparkDirection = direction + (perp * perpOffset.X) + (perp2 * perpOffset.Y);
      sparkDirection.Normalize();
      // Speed is drawn between 10 and 25 along the tilted, normalised direction.
      Vector3 velocity = sparkDirection * Globals.ParticleRandom.NextFloat(10, 25);
      Vector3 offsetDirection = (perp * perpOffset.X) + (perp2 * perpOffset.Y);
      offsetDirection.Normalize();
      Vector3 position = (laserStartPosition + (offsetDirection * 0.75f));
      DorleZa.Shared.Graphics.SpriteSheet spriteSheet = LaserEffectSprite;
      int particleIndex = ParticleSystem.NewParticle();
      ParticleSystem.Mask[particleIndex] = ParticleMasks.Velocity | ParticleMasks.Drawable | ParticleMasks.Fade | ParticleMasks.MeshTransform | ParticleMasks.Temperature;
      // A short 1.5 lifetime with a time scale of 5 to 6 makes the sparks play out quickly.
      ParticleSystem.General[particleIndex] = new General
      {
        MaxLifeLength = 1.5f,
        TimeScale = Globals.ParticleRandom.NextFloat(5, 6)
      };
      ParticleSystem.Position[particleIndex] = new Position
      {
        Vector = position
      };
      ParticleSystem.Velocity[particleIndex] = new Velocity
      {
        Vector = velocity
      };
      ParticleSystem.Drawable[particleIndex] = new Drawable
      {
        Color = new Vector4(3, .3f, .0f, 1),
        Frame = Globals.ParticleRandom.Next(0, 3),
        Vertical = Globals.ParticleRandom.NextDouble() < 0.5,
        SortOffset = 20,
        Sprite = spriteSheet
      };
      ParticleSystem.Fade[particleIndex] = new Fade
      {
        FadeTime = 5f
      };
      ParticleSystem.Temperature[particleIndex] = new TemperatureComponent
      {
        StartTemperature = 4000
      };
      ParticleSystem.Temperature[particleIndex].SetDecayTime(2f);
      Matrix scale = Matrix.CreateScale(spriteSheet.SpriteWidth, spriteSheet.SpriteHeight, spriteSheet.SpriteHeight);
      // The look-at uses the spark direction with its axes reordered by ToXzy and a fixed diagonal
      // up vector, so the sprite stretches along its flight.
      Matrix bookShift = MatrixHelper.CreateLookAt(sparkDirection.ToXzy(), new Vector3(0, 0.707f, 0.707f));
      Matrix meshTransform;
      Matrix.Multiply(ref scale, ref bookShift, out meshTransform);
      ParticleSystem.MeshTransform[particleIndex] = new MeshTransformComponent
      {
        Matrix = meshTransform
      };
    }
  }
}
