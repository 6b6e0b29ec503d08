/*
 * Drives a vehicle entity from two rates kept in its parameters, a turn rate and a speed-change
 * rate, which are read whenever the server sets its state. Each Update turns the entity's
 * direction by the turn rate, integrates a speed fraction kept between -1 and 1, and accelerates
 * along the facing direction by that fraction. Attached riders lose entity and terrain collision
 * until detached, and the rates are zeroed once no driver is set.
 */
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using System;
using DorleZa.Shared;
using ObteRa.Entities;
using ObteRa.SyncStrategies;
using Shared;
namespace ObteRa.Entities.ControllerSets.GoKart;

public class ServerGoKartController : AbstractController
{
    public static class States
    {
        public const int Default = 0;
    }

    public const string CurrentAngleParameterName = "current_angle_rotation";
    public const string CurrentSpeedParameterName = "current_speed_percentage";
    public const string AngleVelocityParameterName = "angle_rotation_velocity";
    public const string SpeedVelocityParameterName = "speed_percentage_velocity";
    
    public float CurrentSpeedPercentage;  // percentage of velocity we are going - forward and back
    public float SpeedPercentageVelocity; // -100 to 100, 100% percentage of speed we are going 
    public float AngleVelocity; // -1 to 1
    public float DirectionAsAngle => Entity.Direction.DirectionToAngle();
    public override void EntityInitialize()
    {
        SetState(States.Default);
    }

    public override void OnServerSetState(int state)
    {
        base.OnServerSetState(state);
        // Both rates fall back to 0 when the parameter is missing, leaving the kart still and
        // unturned.
        AngleVelocity = Parameters.GetFloat(AngleVelocityParameterName, 0f);
        SpeedPercentageVelocity = Parameters.GetFloat(SpeedVelocityParameterName, 0f);
        Parameters.GetInt("vehicle_action", 0);
    }

    public override void OnEntityAttached(EntityWrapper carriedEntity)
    {
        carriedEntity.NoEntityCollision = true;
        carriedEntity.NoTerrainCollision = true;
    }

    public override void OnEntityDetached(EntityWrapper carriedEntity)
    {
        // Both flags are set to false rather than restored to whatever they were before attaching.
        carriedEntity.NoEntityCollision = false;
        carriedEntity.NoTerrainCollision = false;
    }

    public override void Update(GameTime gameTime)
    {
        // Uses the game time's step, not the entity's Fdt.
        var dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
        #region Update timers and angle

        // A default Guid driver means nobody is driving; the reset runs once, since afterwards the
        // speed rate is 0.
        if (Parameters.GetGuid("vehicle_driver", default) == default && SpeedPercentageVelocity != 0)
        {
            SpeedPercentageVelocity = 0;
            AngleVelocity = 0;
            Parameters.Set(AngleVelocityParameterName, 0.ToString());
            Parameters.Set(SpeedVelocityParameterName, 0.ToString());
        } 
        // =======================================================
        // == Angle ==============================================
        // =======================================================
        float currentAngle;
        if (AngleVelocity != 0)
        {
            // With a turn rate of 1 and dt 0.1, the angle grows by 0.1 this tick before being
            // turned back into a direction.
            currentAngle = DirectionAsAngle + AngleVelocity * dt;
            Entity.Direction = currentAngle.AngleToDirection();
        }
        else
        {
            currentAngle = DirectionAsAngle;
        }
        
        // =======================================================
        // == Speed ==============================================
        // =======================================================
        if (SpeedPercentageVelocity != 0)
        {
            // A rate of 0.5 with dt 0.1 adds 0.05 per tick, reaching the cap of 1 after 20 ticks;
            // a zero rate drops the fraction straight to 0 with no coasting.
            CurrentSpeedPercentage += SpeedPercentageVelocity * dt;
            CurrentSpeedPercentage = MathF.Min(CurrentSpeedPercentage, 1f);
            CurrentSpeedPercentage = MathF.Max(CurrentSpeedPercentage, -1f);
        }
        else
        {
            CurrentSpeedPercentage = 0;
        }
        // The sign of the fraction picks forward or backward, and a zero fraction adds nothing.
        Entity.Accelerate(Entity.Direction.DirectionToVector2() * CurrentSpeedPercentage);
        #endregion
    }

    private void SetState(int state)
    {
        this.State = state;
    }

    public override bool OnEntityCollision(EntityWrapper otherEntity, Vector3 thisOldVelocity, Vector3 thisNewVelocity, Vector3 otherOldVelocity, Vector3 otherNewVelocity, out Vector3 overrideVelocity)
    {
        overrideVelocity = default;
        return false;
    }

    public override void OnTerrainCollision(Vector3 previousVelocity, ref Vector3 velocity)
    {
        base.OnTerrainCollision(previousVelocity, ref velocity);
    }
}
