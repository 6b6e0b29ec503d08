/*
 * Drives a statue that fires a red laser beam: one animation machine maps the server State values
 * 0–8 to eye, mouth and attack animations, and a LaserBeam is reshaped every frame. Only State 8
 * gives the beam length, which is its attack range. State 6 holds the mouth open and turns on
 * sparks after a delay counted by Timer. Timer is reset by OnServerSetState. Each frame the beam
 * is moved to the mouth offset and aimed at a point one attack range ahead.
 */
using System;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using Calratec.Combat;
using Calratec.Data;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Entities.Controllers.Legacy;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
using Calratec.World;
using Microsoft.Xna.Framework;
using Guid = System.Guid;
using Shared.Entity;
using Shared.Combat;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.LaserStatueController;

using BM = global::BehaviorMachine;

public class LaserStatueController : AbstractController
{
    EntitySpacAnimationStateMachine _animationStateMachine;
    LaserBeam Laser;

    /// <summary>
    /// Beam reach used while attacking and for placing the aim point.
    /// </summary>
    float _attackRange;
    float _openAndCloseMouthAnimationTimeScale;
    float _openAndCloseEyesAnimationTimeScale;
    /// <summary>
    /// Seconds in State 6 before sparks start.
    /// </summary>
    float _laserSparksDelayAfterMouthOpened;
    public override void EntityInitialize()
    {
        DorleZa.Shared.Models.SpritesAnimationCollections.Spac? spac = SpacDataBase.GetSpacOrCrash("laser_statue_animations");
        // Both timescales default to 1 when the parameters are missing and are baked into the
        // open/close states below.
        _openAndCloseMouthAnimationTimeScale = Parameters.GetFloat("open_and_close_mouth_animation_timescale", 1);
        _openAndCloseEyesAnimationTimeScale = Parameters.GetFloat("open_and_close_eyes_animation_timescale", 1);
        _animationStateMachine = new EntitySpacAnimationStateMachine(spac, new State[]
        {
            new State("idle_passive",false, null, 1, false),
            new State("idle_aggressive",false, null, 1, false),

            new State("open_eyes",false, null, _openAndCloseEyesAnimationTimeScale, false),
            new State("close_eyes",false, null, _openAndCloseEyesAnimationTimeScale, false),

            new State("open_mouth",false, null, _openAndCloseMouthAnimationTimeScale, false),
            new State("close_mouth",false, null, _openAndCloseMouthAnimationTimeScale, false),

            new State("mouth_stay_open",false, null, 1, false),

            new State("attack", true, null, 1, false),
        }, new Transition[]
        {
            new Transition("*","idle_passive",() => State == 0, "", false),
            new Transition("*","idle_aggressive",() => State == 1, "", false),

            new Transition("*","open_eyes",() => State == 2, "", false),
            new Transition("*","close_eyes",() => State == 3, "", false),

            new Transition("*","open_mouth",() => State == 4, "", false),
            new Transition("*","close_mouth",() => State == 5, "", false),

            new Transition("*","mouth_stay_open",() => State is 6 or 7, "", false),

            new Transition("*","attack",() => State == 8, "", false),
        }
        );
        _animationStateMachine.SetState("idle_passive", false);
        Entity.UsesSpac = true;

        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
        
        _attackRange = Parameters.GetFloat("attack_range");
        _openAndCloseEyesAnimationTimeScale = Parameters.GetFloat("open_and_close_eyes_duration");
        _laserSparksDelayAfterMouthOpened = Parameters.GetFloat("laser_sparks_delay_after_mouth_opened");
        Laser = new LaserBeam()
        {
            Source = Entity.Position,
            Direction = Vector3.UnitY,
            Length = _attackRange,
            LeaveTrail = true,
            BeamWidth = Parameters.GetFloat("beam_width", 6),
            ApplyKnockback = Parameters.GetBool("knockback"),
            OverrideKnockbackDirection = Parameters.GetVector2Nullable("knockback_dir"),
            LightStrength = 3,
            LightColor = new Vector3(1,0,0),
            BeamColor = new Vector3(1.5f, 0.1f, 0.05f),
            EffectTime = RandomHelper.NextFloat(Globals.ParticleRandom, 0, 10000f),

            LaserSourceAudioEventName = "event:/buildings/traps/laser_statue_shoot",
            LaserChargingAudioEventName = "event:/buildings/traps/laser_statue_chargeup",
            LaserHitWallAudioEventName = "event:/environment/ancient_temple/lazer_wall_sparks",
        };
        // The beam starts with zero length, so nothing shows until the statue reaches State 8.
        Laser.Length = 0;
    }

    public override void Update(GameTime gameTime)
    {
      // Any state other than 8 collapses the beam to zero length.
      var curLength = State switch
        {
            8 => _attackRange,
            _ => 0,
        };
        
        Laser.SetLength(curLength, Entity);
        // State 6 is skipped here so sparks it has already turned on are not switched off again
        // each frame.
        if (State != 6)
        {
            bool shootSparks = State == 8;
            Laser.SetShootSparks(shootSparks, Entity);
        }

        float deltaSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

        if (State == 6)
        {
            // Timer counts only while in State 6 and is zeroed on each server state change, so the
            // delay restarts every time the mouth opens.
            Timer += deltaSeconds;
            if (!Laser.ShootSparks && Timer >= _laserSparksDelayAfterMouthOpened)
            {
                Laser.SetShootSparks(true, Entity);
            }
        }
        // Runs after SetLength so a beam that is on gets its length re-measured to the aim point.
        UpdateLaserOffsetPosition();
        Laser.Update(Entity);
        //Do Animation
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);
        base.Update(gameTime);
    }

  public override void OnServerSetState(int state)
  {
    // Resetting before forwarding the state means the State 6 delay always starts from zero.
    Timer = 0;
    base.OnServerSetState(state);
  }
  public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, null, null, CreatureDeathHandler.Size.Large);
        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void BeforeRender()
    {
        // The beam is prepared before the statue sprite is drawn.
        Laser.BeforeRender();
        _animationStateMachine.Draw(Entity);
    }

    private void UpdateLaserOffsetPosition()
    {
        bool foundOffset =
            BM.EnemyUtil.TryGetDirectionalOffset(Entity, "laser_statue_mouth", out Vector3 localLaserPosition);
        if (!foundOffset)
        {
            // With no mouth offset, source, direction and length keep last frame's values.
            return;
        }
        
        Laser.Source = Entity.Position + localLaserPosition;

        
        // The aim point comes from the entity's position, not the mouth, and lies one attack range
        // along its facing.
        var endPoint = Entity.Position + Entity.Direction.DirectionToVector3()*_attackRange;
        
        float heightAtPoint = WorldHandler.HeightAtPoint(endPoint.ToVector2(), endPoint.Z);
        // The aim snaps to the terrain only when the ground is within 32 units of it; with Z 10
        // and ground 30 it drops to 30, but with ground 50 it stays at 10.
        if (MathF.Abs(heightAtPoint - endPoint.Z) < 32)
        {
            endPoint.Z = heightAtPoint;
        }
            
        Laser.Direction = (endPoint - Laser.Source).NormalizeReturnSafe();
        
        // A zero length means the beam is off; it stays off, and an active beam instead stretches
        // from the mouth to the aim point.
        if (Laser.Length > 0)
        {
            Laser.Length = (endPoint - Laser.Source).Length();
        }
    }
}
