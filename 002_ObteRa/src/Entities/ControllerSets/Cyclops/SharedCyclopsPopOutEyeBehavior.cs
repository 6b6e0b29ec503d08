using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;

namespace ObteRa.Entities.ControllerSets.Cyclops;

/// <summary>
/// How the cyclops's popped-out eye moves, the same on the server and its clients: it rolls along
/// VelocityDirection, faster as the cyclops loses health and for a while after each hit (the
/// boost halves each second), bounces off walls, entities, the hole and the blocked entrance, and
/// turns as a ball of its radius that rolls.
/// </summary>
public class SharedCyclopsPopOutEyeBehavior(Vector2 position, float radius)
{
    public const float SpeedAtFullHealth = 60f;
    public const float SpeedAtNoHealth = 180f;
    public const float MaxSpeedBoost = 300f;

    public Vector2 VelocityDirection = Vector2.UnitY;
    public float DecayingSpeedBoost;

    /// <summary>
    /// The health that a hit's damage is measured against: a tenth of it gives the whole boost.
    /// </summary>
    public float EyeHealth = 1f;

    /// <summary>
    /// Where the iris looks (at first toward the viewer) and the eye's sideways axis, both turned
    /// by the rolling.
    /// </summary>
    public Vector3 Direction3D = Vector3.UnitY;
    public Vector3 Direction3DTangentX = Vector3.UnitX;

    private Vector2 _lastPosition = position;

    public void Update(EntityWrapper entity, float healthRemaining)
    {
        float speed = MathHelper.Lerp(SpeedAtNoHealth, SpeedAtFullHealth, healthRemaining.ClampSafe(0, 1)) + Math.Max(0, DecayingSpeedBoost);
        Vector2 velocity = VelocityDirection.NormalizeReturnSafe() * speed;
        entity.Velocity = new Vector3(velocity, entity.Velocity.Z);
        DecayingSpeedBoost *= MathF.Pow(0.5f, entity.Fdt);

        Vector2 rolled = entity.Position2 - _lastPosition;
        _lastPosition = entity.Position2;
        float distance = rolled.Length();
        if (distance > 0)
        {
            // The top of a rolling ball goes the way it rolls.
            Vector3 axis = Vector3.Cross(Vector3.UnitZ, new Vector3(rolled / distance, 0));
            Quaternion rotation = Quaternion.CreateFromAxisAngle(axis, distance / radius);
            Direction3D = Vector3.Normalize(Vector3.Transform(Direction3D, rotation));
            Direction3DTangentX = Vector3.Normalize(Vector3.Transform(Direction3DTangentX, rotation));
        }
    }

    /// <summary>
    /// A hit sends the eye off along the blow (or away from who struck it), faster the more of
    /// EyeHealth it took.
    /// </summary>
    public void OnDamaged(DamageResult damageResult)
    {
        DamageInfo info = damageResult.DamageInfo;
        Vector2 away = info.HitVelocity is { } hitVelocity
            ? new Vector2(hitVelocity.X, hitVelocity.Y)
            : damageResult.SourceEntity is { } source && info.Victim is { } victim ? victim.Position2 - source.Position2 : Vector2.Zero;
        if (away != Vector2.Zero)
        {
            VelocityDirection = away.NormalizeReturnSafe();
        }

        DecayingSpeedBoost = Math.Min(MaxSpeedBoost, Math.Max(0, DecayingSpeedBoost) + MaxSpeedBoost * 10 * damageResult.TotalDamageTaken / Math.Max(1, EyeHealth));
    }

    /// <summary>
    /// Off a wall: what the wall took of the movement along the ground is turned back.
    /// </summary>
    public void OnTerrainCollision(Vector3 previousVelocity, ref Vector3 velocity)
    {
        velocity.X = 2 * velocity.X - previousVelocity.X;
        velocity.Y = 2 * velocity.Y - previousVelocity.Y;
        if (velocity.X != 0 || velocity.Y != 0)
        {
            VelocityDirection = new Vector2(velocity.X, velocity.Y).NormalizeReturnSafe();
        }
    }

    /// <summary>
    /// Off another entity: the eye's way toward it is turned back, from the line between the two.
    /// </summary>
    public bool OnEntityCollision(EntityWrapper entity, EntityWrapper otherEntity, Vector3 thisOldVelocity, Vector3 thisNewVelocity,
        Vector3 otherOldVelocity, Vector3 otherNewVelocity, out Vector3 overrideVelocity)
    {
        overrideVelocity = default;
        if (!Bounce(entity.Position2 - otherEntity.Position2))
        {
            return false;
        }

        Vector2 velocity = VelocityDirection * new Vector2(thisOldVelocity.X, thisOldVelocity.Y).Length();
        overrideVelocity = new Vector3(velocity, thisOldVelocity.Z);
        return true;
    }

    /// <summary>
    /// The eye rolls back out of the hole.
    /// </summary>
    public void HoleBounce(EntityWrapper entity, Vector2 holeCollisionCenter)
    {
        Bounce(entity.Position2 - holeCollisionCenter);
    }

    /// <summary>
    /// The eye rolls back from the blocked entrance into the arena.
    /// </summary>
    public void EntranceBounce(EntityWrapper entity, Vector2 entranceCenter)
    {
        Bounce(new Vector2(0, -1));
    }

    /// <summary>
    /// Mirrors VelocityDirection off a surface facing along normal, when the eye goes into it.
    /// </summary>
    private bool Bounce(Vector2 normal)
    {
        normal = normal.NormalizeReturnSafe();
        float into = Vector2.Dot(VelocityDirection, normal);
        if (normal == Vector2.Zero || into >= 0)
        {
            return false;
        }

        VelocityDirection -= 2 * into * normal;
        return true;
    }
}
