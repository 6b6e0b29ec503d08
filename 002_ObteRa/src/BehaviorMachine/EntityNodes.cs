using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using ObteRa.Entities.Controllers;
using Shared.Entity;

namespace BehaviorMachine;

/// <summary>
/// The positions that nodes measure between: an entity (or an entity id, looked up in the
/// entity's system), or a point on the ground or in the world.
/// </summary>
internal static class Places
{
    public static bool TryGetPosition<T>(BTUpdateContext context, T value, out Vector2 position)
    {
        switch (value)
        {
            case EntityWrapper entity when !entity.Removed:
                position = entity.Position2;
                return true;
            case Guid id when EnemyUtil.IsEntityOk(context.Entity.System, id, out EntityWrapper entity):
                position = entity.Position2;
                return true;
            case Vector2 point:
                position = point;
                return true;
            case Vector3 point:
                position = point.ToVector2();
                return true;
            default:
                position = default;
                return false;
        }
    }

    public static float Radius<T>(T value) => value is EntityWrapper { Shape: CollisionCircle circle } ? circle.Radius : 0f;

    public static ServerBehaviorMachineController Controller(BTUpdateContext context) => (ServerBehaviorMachineController)context.Entity.Controller;
}

/// <summary>
/// Succeeds when the two are at most range apart; with includeRadius the sizes of entities count
/// towards the range. Fails when either cannot be found.
/// </summary>
public class IsInRange<TA, TB>(BBVar<TA> a, BBVar<TB> b, float range, bool includeRadius = false, bool includeZ = false) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        TA first = a.Get(blackboard);
        TB second = b.Get(blackboard);
        if (!Places.TryGetPosition(context, first, out Vector2 p1) || !Places.TryGetPosition(context, second, out Vector2 p2))
        {
            return Status.Failure;
        }

        float reach = range + (includeRadius ? Places.Radius(first) + Places.Radius(second) : 0f);
        float distance = Vector2.Distance(p1, p2);
        if (includeZ && first is EntityWrapper e1 && second is EntityWrapper e2)
        {
            distance = Vector3.Distance(e1.Position, e2.Position);
        }

        return distance <= reach ? Status.Success : Status.Failure;
    }
}

/// <summary>
/// Succeeds when a corridor of the given width from the entity to the target is free of terrain
/// taller than heightThresh.
/// </summary>
public class IsInLos<T>(BBVar<T> target, float width, float heightThresh = 8f) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        if (!Places.TryGetPosition(context, target.Get(blackboard), out Vector2 to))
        {
            return Status.Failure;
        }

        return EnemyUtil.HasLineOfSight(context.Entity, to, width, heightThresh) ? Status.Success : Status.Failure;
    }
}

/// <summary>
/// Turns the entity to face the target at once.
/// </summary>
public class LookAt<T>(BBVar<T> target) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        if (!Places.TryGetPosition(context, target.Get(blackboard), out Vector2 to))
        {
            return Status.Failure;
        }

        Vector2 offset = to - context.Entity.Position2;
        if (offset != Vector2.Zero)
        {
            context.Entity.Direction = offset.ToFloatDirection();
        }

        return Status.Success;
    }
}

/// <summary>
/// Stores under the key the direction (in quarter turns, as entities face) from one to the other.
/// </summary>
public class GetDirection<TFrom, TTo>(string key, BBVar<TFrom> from, BBVar<TTo> to) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        if (!Places.TryGetPosition(context, from.Get(blackboard), out Vector2 p1) || !Places.TryGetPosition(context, to.Get(blackboard), out Vector2 p2))
        {
            return Status.Failure;
        }

        blackboard.SetValue(key, (p2 - p1).ToFloatDirection());
        return Status.Success;
    }
}

/// <summary>
/// Turns the entity toward the direction under the key at degreesPerSecond, and succeeds once it
/// faces it.
/// </summary>
public class SmoothLookInDirection(string key, float degreesPerSecond = 180f) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        float target = blackboard.GetValue<float>(key);
        float current = context.Entity.Direction;
        // Directions run over [0, 4): the shortest way round is within two quarter turns.
        float difference = ((target - current) % 4f + 6f) % 4f - 2f;
        float step = degreesPerSecond / 90f * context.deltaTime;
        if (MathF.Abs(difference) <= step)
        {
            context.Entity.Direction = target;
            return Status.Success;
        }

        context.Entity.Direction = ((current + MathF.Sign(difference) * step) % 4f + 4f) % 4f;
        return Status.InProgress;
    }
}

public class StopMoving : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        EnemyUtil.Move(context.Entity, Vector2.Zero, 0f);
        return Status.Success;
    }
}

/// <summary>
/// Walks the entity to the position at the speed (both as given or from the blackboard), and
/// succeeds once it is within arriveDistance of it.
/// </summary>
public class MoveToPosition(BBVar<Vector2> position, BBVar<float> speed, float arriveDistance = 4f) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        Vector2 offset = position.Get(blackboard) - context.Entity.Position2;
        if (offset.Length() <= arriveDistance)
        {
            EnemyUtil.Move(context.Entity, Vector2.Zero, 0f);
            return Status.Success;
        }

        EnemyUtil.Move(context.Entity, offset, speed.Get(blackboard));
        return Status.InProgress;
    }
}

/// <summary>
/// Puts the entity in the animation state, which the clients play.
/// </summary>
public class PlayAnimation(int animation, float? timeScale = null) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        Places.Controller(context).SetState(animation);
        return Status.Success;
    }
}

/// <summary>
/// Has the clients play the animation once, without changing the entity's state.
/// </summary>
public class PlayAnimationMsg(int animation, float? timeScale = null) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        Places.Controller(context).SendAnimation((byte)animation);
        return Status.Success;
    }
}

public class PlayVfx(int vfx) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        Places.Controller(context).SendVfx((byte)vfx);
        return Status.Success;
    }
}

/// <summary>
/// A sound event with its volume and pitch.
/// </summary>
public readonly record struct SoundEventArgs(string EventName, float? Volume = null, float? Pitch = null);

/// <summary>
/// Has the clients play the sound event on the entity; with a pitch range, the pitch is drawn
/// from it.
/// </summary>
public class PlaySfxOnEntityFromServer : Node
{
    private readonly string _eventName;
    private readonly float? _volume;
    private readonly (float Min, float Max)? _pitch;

    public PlaySfxOnEntityFromServer(string eventName, float? volume = null, float? pitch = null)
    {
        _eventName = eventName;
        _volume = volume;
        _pitch = pitch is { } p ? (p, p) : null;
    }

    public PlaySfxOnEntityFromServer(string eventName, (float Min, float Max) pitchRange, float volume)
    {
        _eventName = eventName;
        _volume = volume;
        _pitch = pitchRange;
    }

    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        float? pitch = _pitch is var (min, max) ? ObteRa.ServerGlobals.Random.NextFloat(min, max) : null;
        Places.Controller(context).PlaySfx(new SoundEventArgs(_eventName, _volume, pitch));
        return Status.Success;
    }
}

/// <summary>
/// Stores the entity's current target of aggro under the key; fails, clearing the key, when it
/// has none.
/// </summary>
public class TryGetThreateningEntity(string key) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        EntityWrapper? target = context.Entity.TargetOfAggro;
        if (target is { Removed: true })
        {
            target = null;
        }

        blackboard.SetValue(key, target);
        return target != null ? Status.Success : Status.Failure;
    }
}

/// <summary>
/// Succeeds while the entity has a target of aggro, and answers the given status when it has none.
/// </summary>
public class HasThreateningEntity(Node.Status whenNone = Node.Status.Failure) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args) =>
        context.Entity.TargetOfAggro is { Removed: false } ? Status.Success : whenNone;
}

/// <summary>
/// Lets the entity draw the threat of others again, or not.
/// </summary>
public class SetGenerateThreat(bool generateThreat) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        context.Entity.DoNotGenerateThreat = !generateThreat;
        return Status.Success;
    }
}

/// <summary>
/// Succeeds once the entity has been asked for the behaviour (a request sent to its controller,
/// as a boss asks its minions) and the condition holds; the request is used up.
/// </summary>
public class ReceiveBehaviorRequest(string request, IBaseCondition? condition = null) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        var controller = Places.Controller(context);
        if (!controller.HasBehaviorRequest(request))
        {
            return Status.Failure;
        }

        if (condition != null && !condition.Evaluate(context, blackboard))
        {
            return Status.InProgress;
        }

        controller.ConsumeBehaviorRequest(request);
        return Status.Success;
    }

    public override void Reset() => condition?.Reset();
}

/// <summary>
/// Succeeds when the server moved the entity's machine into this state (on a client, which runs
/// the same machine driven by the server).
/// </summary>
public class IsServerStateTransitionPending(State state) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args) =>
        Places.Controller(context).TryTakeServerState(state) ? Status.Success : Status.Failure;
}
