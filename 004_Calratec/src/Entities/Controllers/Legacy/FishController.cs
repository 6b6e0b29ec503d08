
/*
 * Runs a fish as a small state machine built on the inherited State and Timer: idle drifting,
 * wandering toward a moving target, and fleeing. Update advances Timer each frame and scans for
 * nearby threats every few frames through CheckForScaryEntities. It then steers by accelerating
 * toward TargetPosition. The collision callbacks only reshape TargetPosition, so the next Update
 * steers differently. Negative Timer values act as countdowns: idle waits until Timer reaches
 * zero, and a scare lasts until Timer climbs above zero. Scares spread between fish because a calm
 * fish copies a scared neighbour's remaining time and blends its target toward that neighbour's.
 */
using Shared.Entity;
using Shared.Entity.Base;
using DorleZa.Shared.Helpers;
using Shared.Entity.Components;
using DorleZa.Shared.Attributes;
namespace Calratec.Entities.Controllers.Legacy;

[ControllerParameter("color", -1)]
public class FishController : AbstractController
{
    /// <summary>
    /// StartPosition is assigned only at initialization, so every wandering target orbits the spawn
    /// point and is pulled back toward it.
    /// </summary>
    public Vector2 StartPosition;
    public Vector2 TargetPosition;
    public float TargetRotationSpeed;
    public float TargetChaseMaxDuration;

    /// <summary>
    /// EffectTimer starts at a random offset of up to 10000, which gives each fish its own phase in
    /// the flicker helper; ScareTimer counts updates between threat scans.
    /// </summary>
    public float EffectTimer;
    public int ScareTimer;

    public override void EntityInitialize()
    {
        // The default color of -1 falls through to a random frame from 0 to 3.
        Entity.Frame = Parameters.GetInt("color", -1);
        if (Entity.Frame == -1)
        {
            Entity.Frame = Globals.ParticleRandom.Next(0, 4);
        }

        EffectTimer = Globals.ParticleRandom.NextFloat(0, 10000f);
        // A start between -1 and 0 makes each fish idle for up to a second before its first
        // wander, and the fish start at different times.
        Timer = Globals.ParticleRandom.NextFloat(-1f, 0f);
        // A random start from 0 to 14 spreads the first scans of different fish across different
        // updates.
        ScareTimer = Globals.ParticleRandom.Next(0, 15);
        StartPosition = Entity.Position.ToVector2();
    }

    public override void Update(GameTime gameTime)
    {
        Timer += Entity.Fdt;
        EffectTimer += Entity.Fdt;
        // This flicker factor comes from EffectHelper and scales the wander and idle thrust, but
        // not the flee acceleration.
        var pothole = EffectHelper.FlickerHelper(EffectTimer, 0.1f, 0.5f, 0.5f);

        // Resetting to 4 makes the scan run once every six updates: the counter goes 4, 3, 2, 1,
        // 0, -1, and then the check fires.
        if (ScareTimer < 0)
        {
            CheckForScaryEntities();
            ScareTimer = 4;
        }
        else
        {
            ScareTimer--;
        }

        switch (State)
        {
            case (int)FishState.RandomMovement:
                var deltaTarget = TargetPosition - StartPosition;
                // Rotates the target's offset from StartPosition by TargetRotationSpeed radians
                // per second, so the target circles the spawn point.
                var rotatedDeltaTarget = Vector2.Transform(deltaTarget, Matrix.CreateRotationZ(TargetRotationSpeed * Entity.Fdt));
                TargetPosition = StartPosition + rotatedDeltaTarget;
                var position = Entity.Position.ToVector2();
                var deltaPos = TargetPosition - position;
                var distanceFromTargetSqr = deltaPos.LengthSquared();
                // Within 2 units the target counts as reached.
                if (distanceFromTargetSqr < 2f * 2f)
                {
                    SwitchToIdle();
                }
                else
                {
                    // Beyond 16 units, the target's offset from the start shrinks by 10 units per
                    // second, which pulls it back toward home.
                    if (distanceFromTargetSqr > 16f * 16f)
                    {
                        deltaTarget = TargetPosition - StartPosition;
                        deltaTarget -= deltaTarget.NormalizeReturnSafe() * 10f * Entity.Fdt;
                        TargetPosition = StartPosition + deltaTarget;
                        deltaPos = TargetPosition - position;
                    }

                    // The target also creeps toward the fish at 10 units per second, so the chase
                    // tends to close.
                    deltaPos -= deltaPos.NormalizeReturnSafe() * 10f * Entity.Fdt;
                    TargetPosition = position + deltaPos;
                    Entity.Direction = deltaPos.ToFloatDirection();
                    var directionVector = Entity.Direction.DirectionToVector2();
                    Entity.System.General[Entity.Eid].Accelerate(directionVector * pothole);
                    // TargetChaseMaxDuration, between 3 and 6 seconds, caps how long one chase
                    // lasts.
                    if (Timer > TargetChaseMaxDuration)
                    {
                        SwitchToIdle();
                    }
                }

                break;
            case (int)FishState.BeScared:
                // A scare starts with a negative Timer; once Timer passes zero the fear ends, and
                // SwitchToIdle gives a fresh idle pause.
                if (Timer > 0)
                {
                    SwitchToIdle();
                }
                else
                {
                    position = Entity.Position.ToVector2();
                    deltaPos = TargetPosition - position;
                    distanceFromTargetSqr = deltaPos.LengthSquared();
                    if (distanceFromTargetSqr < 2f * 2f)
                    {
                        // Reaching the flee point sets Idle without resetting Timer, so the
                        // remaining negative time becomes idle waiting; for example, Timer -2.5
                        // idles about 2.5 seconds before the default branch picks a target.
                        State = (int)FishState.Idle;
                    }
                    else
                    {
                        Entity.Direction = deltaPos.ToFloatDirection();
                        var directionVector = Entity.Direction.DirectionToVector2();
                        // Acceleration is assigned outright with magnitude 2 in the XY plane, and
                        // the flicker factor is not applied.
                        Entity.System.General[Entity.Eid].Acceleration = (directionVector * 2f).ToVector3Xy();
                    }
                }

                break;
            default:
                // The default branch covers Idle and any other state value.
                if (Timer >= 0)
                {
                    var randomStart = Globals.ParticleRandom.NextVector2();
                    var randomDistance = Globals.ParticleRandom.NextFloat(0, 16 * 2);
                    // The new target is the current position plus a random vector scaled by 0 to
                    // 32, while StartPosition stays unchanged.
                    TargetPosition = Entity.Position.ToVector2() + randomStart * randomDistance;
                    TargetRotationSpeed = Globals.ParticleRandom.NextFloat(-1, 1);
                    TargetChaseMaxDuration = Globals.ParticleRandom.NextFloat(3, 6);
                    State = (int)FishState.RandomMovement;
                    // Timer restarts at 0 so that it measures the chase against
                    // TargetChaseMaxDuration.
                    Timer = 0;
                }

                var directional = Entity.Direction.DirectionToVector2();
                // The idle drift is 0.1 times the flicker factor along the current facing.
                Entity.System.General[Entity.Eid].Accelerate(directional * 0.1f * pothole);
                break;
        }
    }

    /// <summary>
    /// Reacts only to the first qualifying entity in the order GetEntityWrappers yields them, then
    /// stops scanning.
    /// </summary>
    public void CheckForScaryEntities()
    {
        foreach (var other in Entity.System.GetEntityWrappers())
        {
            // Only Gliding entities other than this one count, and only if the squared distance is
            // at most 4096 (16*16*16), that is, within 64 units.
            if (other.Eid == Entity.Eid || !other.Mask.HasFlags(Component.Gliding)
                                        || !(Vector3.DistanceSquared(Entity.Position, other.Position) <= 16 * 16 * 16))
            {
                continue;
            }

            if (other.Controller is FishController fishController)
            {
                if (fishController.State == (int)FishState.BeScared && State != (int)FishState.BeScared)
                {
                    // A calm fish catches a neighbour's scare: it flees 64 units, and its timer is
                    // the neighbour's negative timer times 0.7 to 0.9. For example, -5 times 0.8
                    // gives -4, so this fish calms sooner.
                    BeScared(other, 64f, fishController.Timer * Globals.ParticleRandom.NextFloat(0.7f, 0.9f));
                    // A weighted average that moves the target about 57% (1.3/2.3) of the way
                    // toward the neighbour's flee target.
                    TargetPosition = (TargetPosition + fishController.TargetPosition * 1.3f) / 2.3f;
                    break;
                }
            }
            else if (other.Velocity.LengthSquared() > 16 * 16)
            {
                // A non-fish moving faster than 16 units (squared speed above 256) sends the fish
                // 96 units away for 4 to 6 seconds; a nearby fish that is not scared triggers
                // nothing.
                BeScared(other, 16 * 6, -Globals.ParticleRandom.NextFloat(4, 6));
                break;
            }
        }
    }

    /// <summary>
    /// Sets the flee target distance units directly away from the scary entity; timer should be
    /// negative, because the scared state ends as soon as Timer exceeds 0.
    /// </summary>
    public void BeScared(EntityWrapper scaryEntity, float distance, float timer)
    {
        State = (int)FishState.BeScared;
        var normalizedDeltaPos = Entity.Position.ToVector2() - scaryEntity.Position.ToVector2();
        normalizedDeltaPos = normalizedDeltaPos.NormalizeReturnSafe();
        TargetPosition = Entity.Position.ToVector2() + normalizedDeltaPos * distance;
        Timer = timer;
    }

    public void SwitchToIdle()
    {
        State = (int)FishState.Idle;
        // The idle pause lasts from 0 to 2 seconds before the default branch picks a new wander
        // target.
        Timer = -Globals.ParticleRandom.NextFloat(0, 2);
    }

    public override void OnTerrainCollision(Vector3 previousVelocity, ref Vector3 velocity)
    {
        switch (State)
        {
            case (int)FishState.RandomMovement:
                var position = Entity.Position.ToVector2();
                var deltaPos = TargetPosition - position;
                // While wandering, a bump pulls the target 10 units per second toward the fish, so
                // the chase tends to end sooner.
                deltaPos -= deltaPos.NormalizeReturnSafe() * 10f * Entity.Fdt;
                TargetPosition = position + deltaPos;
                break;
            case (int)FishState.BeScared:
                // The velocity lost in the collision gives the direction of the push; if it is
                // zero, the target is kept unchanged.
                var direction = (previousVelocity - velocity).ToVector2();
                if (direction == default)
                {
                    return;
                }

                direction = direction.NormalizeReturnSafe();
                var normalDirection = direction.ToNormalDirection();
                position = Entity.Position.ToVector2();
                deltaPos = TargetPosition - position;
                var length = deltaPos.Length();
                // Keeps the distance to the old target but re-aims along normalDirection, using
                // the dot product's sign to stay on the same side. If the dot product is zero, the
                // sign is 0 and the target collapses onto the fish, which Update treats as
                // reached.
                var result = Math.Sign(Vector2.Dot(normalDirection, deltaPos)) * length * normalDirection;
                TargetPosition = position + result;
                break;
        }
    }

    public override bool OnEntityCollision(
        EntityWrapper otherEntity,
        Vector3 thisOldVelocity,
        Vector3 thisNewVelocity,
        Vector3 otherOldVelocity,
        Vector3 otherNewVelocity,
        out Vector3 overrideVelocity)
    {
        // No velocity override is produced, and every path returns false.
        overrideVelocity = default;

        switch (State)
        {
            case (int)FishState.RandomMovement:
                var position = Entity.Position.ToVector2();
                var deltaPos = TargetPosition - position;
                deltaPos -= deltaPos.NormalizeReturnSafe() * 10f * Entity.Fdt;
                TargetPosition = position + deltaPos;
                break;
            case (int)FishState.BeScared:
            {
                // While scared, bumping another fish changes nothing; bumping anything else
                // restarts the scare at 64 units for 4 to 6 seconds.
                if (otherEntity.Controller is FishController)
                {
                    return false;
                }

                BeScared(otherEntity, 16 * 4, -Globals.ParticleRandom.NextFloat(4, 6));
                break;
            }
        }

        return false;
    }
}
