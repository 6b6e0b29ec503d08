using Shared.Entity;

namespace BehaviorMachine;

/// <summary>
/// Casts a spell from the entity: in its facing (or the direction given, as a value or under a
/// key), toward the target position when one is given, from the directional offset named.
/// Fails when the spell cannot be cast.
/// </summary>
public class CastSpellNode(CastSpellNode.Args args) : Node
{
    public class Args
    {
        public string SpellId = "";
        public BBVar<float>? Direction;
        public BBVar<Vector3>? TargetPosition;
        public string? DirectionalOffsetId;
    }

    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] _)
    {
        float? direction = args.Direction?.Get(blackboard);
        Vector3? target = args.TargetPosition?.Get(blackboard);
        return Places.Controller(context).CastSpell(args.SpellId, direction, target, args.DirectionalOffsetId) ? Status.Success : Status.Failure;
    }
}

/// <summary>
/// Casts a summoning spell once per offset around the entity (each moved up to
/// MaxRandomOffsetDistance at random when asked), notes the summoned entities, and can make the
/// entity their leader.
/// </summary>
public class CastSummonSpellNode(CastSummonSpellNode.Args args) : Node
{
    public class Args
    {
        public string SpellId = "";
        public List<Vector2> SummonOffsets = [];
        public bool UseRandomOffset;
        public float MaxRandomOffsetDistance;
        public HashSet<Guid>? OutSummonedEntityIds;
        public bool MakeCasterLeader;
        public bool EmitParticlesOnSummons;
        public string? ParticleEmitterId;
        public float ParticleEmitterDuration;
        public SoundEventArgs? SummonSoundEvent;
    }

    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] _)
    {
        return Places.Controller(context).CastSummonSpell(args) ? Status.Success : Status.Failure;
    }
}

/// <summary>
/// Throws a projectile in an arc at the target, leading it by its velocity (at most
/// MaxPerceivedTargetVelocity), or at a point AimDistance away in its direction.
/// </summary>
public class CastParabolicProjectileSpell(CastParabolicProjectileSpell.Args args) : Node
{
    public class Args
    {
        public string? DirectionalOffsetId;
        public Guid ProjectileBaseGuid;
        public float MaxPerceivedTargetVelocity;
        public BBVar<EntityWrapper>? Target;
        public string? TargetPosition;
        public string? TargetVelocity;
        public bool AimACertainDistance;
        public float AimDistance;
        public float ProjectileHeight;
    }

    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] _)
    {
        EntityWrapper? target = args.Target?.Get(blackboard);
        if (target == null || target.Removed)
        {
            return Status.Failure;
        }

        Vector2 velocity = target.Velocity2;
        if (velocity.Length() > args.MaxPerceivedTargetVelocity)
        {
            velocity = args.MaxPerceivedTargetVelocity <= 0 ? Vector2.Zero : Vector2.Normalize(velocity) * args.MaxPerceivedTargetVelocity;
        }

        Vector2 aim = target.Position2 + velocity;
        if (args.AimACertainDistance)
        {
            Vector2 offset = aim - context.Entity.Position2;
            aim = context.Entity.Position2 + (offset == Vector2.Zero ? Vector2.UnitX : Vector2.Normalize(offset)) * args.AimDistance;
        }

        if (args.TargetPosition != null) blackboard.SetValue(args.TargetPosition, new Vector3(aim, 0));
        if (args.TargetVelocity != null) blackboard.SetValue(args.TargetVelocity, velocity);

        return Places.Controller(context).ThrowProjectile(args.ProjectileBaseGuid, args.DirectionalOffsetId, new Vector3(aim, 0), args.ProjectileHeight)
            ? Status.Success
            : Status.Failure;
    }
}
