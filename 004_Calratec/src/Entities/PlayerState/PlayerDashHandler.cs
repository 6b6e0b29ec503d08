/*
 * Runs a player dash on shared static state, so only one dash is tracked at a time. CheckCanEnter
 * gates on mobility, floor height, 40 energy and positive movement speed. OnEnter spends the
 * energy, saves and clears acceleration, derives the dash speed and wind-down time, and picks the
 * direction. UpdateAndCheckIfShouldTransition then eases velocity from the dash speed to zero over
 * the wind-down time and returns true once it reaches zero. OnLeave restores control and camera
 * following, and HandleFireDash may add a fire trail spell by chance.
 */
using System.Runtime.CompilerServices;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.Graphics;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Entity;
using Shared.Models.Spells;

namespace Calratec.Entities.PlayerState;

public static class PlayerDashHandler {
    /// <summary>
    /// Seconds over which the dash speed eases to zero; OnEnter sets it to 0.5 divided by the
    /// movement speed, with the divisor at least 1.
    /// </summary>
    public static float   WindDownTime;
    /// <summary>
    /// Unit vector in the XY plane set by SetDashDirection; velocity during and after the dash is
    /// scaled from it.
    /// </summary>
    public static Vector3 DashDirection;
    /// <summary>
    /// Seconds since the wind-down began, reset to zero on entry, on the first update and when the
    /// dash ends.
    /// </summary>
    public static float   Timer;

    private static float    _dashSpeed;
    /// <summary>
    /// False until the first update after OnEnter; that update keeps velocity at zero and starts
    /// the wind-down timer.
    /// </summary>
    private static bool     _windingDown;
    /// <summary>
    /// Acceleration from before the dash, restored when the wind-down finishes.
    /// </summary>
    private static Vector3  _oldAcceleration;

    public static void OnEnter(EntityWrapper entity, PlayerController controller) {
        // Spends the same 40 energy that CheckCanEnter requires before entry.
        entity.Energy -= 40f;
        entity.Velocity = Vector3.Zero;
        _oldAcceleration   = entity.Acceleration;
        entity.Acceleration = Vector3.Zero;
        Timer = 0;
        _windingDown = false;
        // Slow players get a shorter dash but not a longer wind-down. For example, speed 0.5 gives
        // minSpeedMod 1, actualSpeed Lerp(1, 0.25, 0.5) = 0.625, a dash speed of 250 and a
        // wind-down of 0.5 s. Speed 2 gives a dash speed of 800 and a wind-down of 0.25 s.
        float speed         = entity.Stats.Get("MovementSpeed");
        float minSpeedMod   = Math.Max(speed, 1);
        float actualSpeed   = speed < 1
            ? MathHelper.Lerp(1, 0.25f, 1 - speed)
            : speed;

        WindDownTime = 0.5f / minSpeedMod;

        _dashSpeed = 400f * actualSpeed;

        // Outside cinematic camera mode, the camera stops following and is nudged along
        // DashDirection. This reads DashDirection as it was stored before SetDashDirection below
        // updates it.
        if (Globals.Game.ModeManager != PlayerMode.Recording.CinematicCameraModeManager.Instance) {
            Globals.Game.Camera.FollowTarget(null);
            Globals.Game.Camera.Move(DashDirection.X * 2, DashDirection.Y * 2);
        }

        // Direction stays locked until OnLeave unlocks it.
        controller.LockDirection = true;
        SetDashDirection(entity, controller, _dashSpeed);
    }

    public static void SetDashDirection(EntityWrapper entity, PlayerController controller, float speed) {
        Vector2 movementDirection;
        // With dash towards mouse, the entity turns to the controller's action direction and
        // dashes that way; otherwise the current movement input decides.
        if (UserSettings.GameUserSettings.GameplaySettings.DashTowardsMouse) {
            entity.Direction = controller.ActionDirection;
            movementDirection = entity.Direction.DirectionToVector2();
        } else {
            movementDirection = controller.GetInputMovementDelta();
        }

        // With no input, the dash falls back to the facing direction, so a standing dash goes
        // forward.
        if (movementDirection == default) {
            movementDirection = entity.Direction.DirectionToVector2();
        }
        movementDirection.Normalize();
     
        // Facing snaps to one of eight directions, while DashDirection keeps the exact normalized
        // vector.
        entity.Direction = movementDirection.To8Direction();
        DashDirection = movementDirection.ToVector3Xy();
    }

    public static bool CheckCanEnter(EntityWrapper entity) {
        if (entity.Immovable) {
            return false;
        }

        // No dash while 8 or more units above the floor.
        if (entity.HeightFromFloor >= 8) {
            return false;
        }

        // Shows missing-energy text for the 40 needed before refusing.
        if (entity.Energy < 40f) {
            FloatingTextSystem.AddNewMissingEnergyText(40, entity);
            return false;
        }
        // Zero or negative movement speed refuses the dash, so OnEnter only sees speeds above 0.
        if(entity.Stats.Get("MovementSpeed") <= 0f) {
            return false;
        }

        return true;
    }

    public static void OnLeave(EntityWrapper entity, PlayerController controller) {
        controller.LockDirection = false;

        // Leaves drift of length 0.25 along the unit DashDirection as the exit velocity.
        entity.Velocity = DashDirection / 4;
        // The mask is taken by reference, so removing the flags changes the entity's collision
        // component in place.
        ref CollisionMasks collisionMaskMask = ref entity.System.CollisionComponent[entity.Eid].NoCollisionGroupMask;
        collisionMaskMask.RemoveFlag(CollisionMasks.MASK_COLLISION_PLAYER_INTERACTION_COLLIDE);
        collisionMaskMask.RemoveFlag(CollisionMasks.MASK_ENTITY_COLLISION);

        // The camera re-follows the entity only outside cinematic mode, when it is not already
        // targeting the player, and while the player is not removed.
        if (Globals.Game.ModeManager != PlayerMode.Recording.CinematicCameraModeManager.Instance
            && !Equals(Globals.Game.Camera.Target, Globals.Game.Player)
            && !Globals.Game.Player.Removed) {
            Globals.Game.Camera.FollowTarget(entity);
            Globals.Game.Camera.SetSpeed(1f);
        }
    }

    public static bool UpdateAndCheckIfShouldTransition(EntityWrapper entity) {
        Timer += entity.Fdt;

        float s; // move speed
        // The first update after OnEnter holds velocity at zero and restarts Timer, so the ease
        // starts one frame later.
        if (!_windingDown) {
            s   = 0f;
            _windingDown = true;
            Timer             = 0;
        } else {
            // SmoothStep clamps the fraction to 0..1, so s reaches 0 once Timer reaches
            // WindDownTime. For example, with WindDownTime 0.5 and Timer 0.25, s is half the dash
            // speed.
            s = MathHelper.SmoothStep(_dashSpeed, 0f, Timer / WindDownTime);
            if (Globals.Game.ModeManager != PlayerMode.Recording.CinematicCameraModeManager.Instance) {
                Globals.Game.Camera.FollowTarget(entity);
                Globals.Game.Camera.SetSpeed(0.8f);
            }

            // For the first 0.05 s the camera speed is lowered to 0.5, overriding the 0.8 set just
            // above.
            if (Timer <= 0.05f) {
                Globals.Game.Camera.SetSpeed(0.5f);
            }

            // Ending restores the saved acceleration and the camera speed before returning true.
            if (s <= 0f) {
                _windingDown = false;
                Timer             = 0;
                entity.Acceleration = _oldAcceleration;
                Globals.Game.Camera.SetSpeed(1f);
                return true; // initiate state transition
            }
        }

        entity.Velocity = DashDirection * s;

        return false; // do not do state transition
    }

    public static void HandleFireDash(EntityWrapper entity, PlayerController controller) {
        // The flag value acts as a chance: a random value in [0, 1) below it triggers the trail. A
        // value of 0 never triggers and 1 or more always does.
        if (!(Globals.Random.NextSingle() < LocalPlayerFlags.GetFlagValue1("fire_dash", 0f))) {
            return;
        }

        float movementSpeed = entity.Stats.Get("MovementSpeed");
        // Trail length grows with speed below 0.95, so speed 0.5 gives 47.5; at 0.95 and above it
        // is 90.
        if (movementSpeed > 0) {
            SpellManager.CastSpell("dash_fire_trail:0", entity.Position, entity.Direction, entity,
                itemData: null, overrideSpellTypeArgs: new LineAttackSpellArgs {
                    RelativeCastPosition = new Vector3(0, 0, 0),
                    Width                = 8f,
                    UseEmitter           = true,
                    ParticleEmitterId    = "earthquake_tiny",
                    GrowOverTime         = true,
                    GrowthTime           = 0.4f,
                    StartLength          = 0f,
                    EndLength            = movementSpeed < 0.95 ? 95f * movementSpeed : 90f,
                    DamageSourceType     = DamageSourceType.SPELL
                }, null, entity.System.WorldId);
        }
    }
}
