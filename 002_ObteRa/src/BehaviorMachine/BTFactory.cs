using System.Runtime.CompilerServices;
using DorleZa.Shared.Helpers;
using ObteRa.Entities.CommonTasks;
using Shared.Entity;

namespace BehaviorMachine;

public enum PatrolMode
{
    /// <summary>From the last point of the route back to the first.</summary>
    Loop,
    /// <summary>To the last point of the route and back the same way.</summary>
    PingPong,
}

public class WanderBTSettings
{
    public int MoveAnim;
    public bool ShouldWanderHome;
    public Vector2 SpawnPosition;
    public float MinWanderDistance;
    public float MaxWanderDistance;
    public float AccelerationScaling = 1f;
    public Blackboard Blackboard = null!;
}

public class WanderWalkHomeBTSettings
{
    public Vector2 HomePosition;
    public int MoveAnim;
    public float HomeRadius;
    public float AccelerationScaling = 1f;
}

public class ChaseBTSettings
{
    public string TargetEntity = "";
    public int MoveAnim;
    public float AccelerationScaling = 1f;
}

public class FleeBTSettings
{
    public EntityWrapper Entity = null!;
    public PathFindTaskArgs PathFindArgs = new();
    public int MoveAnim;
    public float AccelerationScaling = 1f;
    public string Target = "";
}

public class PatrolBTSettings
{
    public Blackboard Blackboard = null!;
    public EntityWrapper Entity = null!;
    public PatrolMode PatrolMode;
    /// <summary>
    /// The indices of the world's path nodes to walk through, as "0-1-2".
    /// </summary>
    public string PatrolRoute = "";
    public float PatrolSpeed = 1f;
    public int PatrolRouteStartIndex;
    public int MoveAnim;
    /// <summary>
    /// Keys under which the walk leaves the stop time of the point reached and the position it
    /// heads for.
    /// </summary>
    public string CurrentPatrolPointStopTime = "";
    public string CurrentPatrolPointPosition = "";
}

/// <summary>
/// Trees for what most creatures do: idle, wander about their home, chase, flee and patrol.
/// </summary>
public static class BTFactory
{
    /// <summary>
    /// Stands still in the animation for a time drawn between min and max seconds.
    /// </summary>
    public static BehaviorTree IdleWithRange(int anim, float minDuration, float maxDuration) => Tree(
        new PlayAnimation(anim),
        new StopMoving(),
        new RandomWait(minDuration, maxDuration));

    /// <summary>
    /// Stands still in the animation for the seconds stored under the key.
    /// </summary>
    public static BehaviorTree Idle(int anim, string durationKey) => Tree(
        new PlayAnimation(anim),
        new StopMoving(),
        new Wait(durationKey));

    /// <summary>
    /// Walks to a point drawn between the wander distances, around the spawn position when the
    /// creature keeps near home, else around where it stands. Fails when it cannot get there.
    /// </summary>
    public static BehaviorTree Wander(WanderBTSettings settings)
    {
        const string destination = "wanderDestination";
        return Tree(
            new CustomVoid((context, blackboard, _) =>
            {
                Vector2 center = settings.ShouldWanderHome ? settings.SpawnPosition : context.Entity.Position2;
                float angle = ObteRa.ServerGlobals.Random.NextFloat(0, MathHelper.TwoPi);
                float distance = ObteRa.ServerGlobals.Random.NextFloat(settings.MinWanderDistance, settings.MaxWanderDistance);
                blackboard.SetValue(destination, center + new Vector2(MathF.Cos(angle), MathF.Sin(angle)) * distance);
            }),
            new PlayAnimation(settings.MoveAnim),
            new MoveToPosition(destination, settings.AccelerationScaling).WithTimeout(10f));
    }

    /// <summary>
    /// Walks back until within half the home radius of home.
    /// </summary>
    public static BehaviorTree WanderWalkHome(WanderWalkHomeBTSettings settings) => Tree(
        new PlayAnimation(settings.MoveAnim),
        new MoveToPosition(settings.HomePosition, settings.AccelerationScaling, settings.HomeRadius / 2f).WithTimeout(20f));

    /// <summary>
    /// Runs after the entity under the key for as long as it is there; fails when it is gone.
    /// </summary>
    public static BehaviorTree Chase(ChaseBTSettings settings) => Tree(
        new PlayAnimation(settings.MoveAnim),
        new Follow(settings.TargetEntity, settings.AccelerationScaling, 0f, false));

    /// <summary>
    /// Walks to the position under the key (or given).
    /// </summary>
    public static BehaviorTree MoveToPosition(BBVar<Vector2> position, int anim, float speed) => Tree(
        new PlayAnimation(anim),
        new MoveToPosition(position, speed).WithTimeout(20f));

    /// <summary>
    /// Walks to the entity under the key until within stopDistance of it.
    /// </summary>
    public static BehaviorTree MoveToEntity(string entityKey, int anim, float speed, float stopDistance = 8f) => Tree(
        new PlayAnimation(anim),
        new Follow(entityKey, speed, stopDistance, true));

    /// <summary>
    /// Runs away from the entity under the key, as long as it is there.
    /// </summary>
    public static BehaviorTree Flee(FleeBTSettings settings) => Tree(
        new PlayAnimation(settings.MoveAnim),
        new Custom((context, blackboard, _) =>
        {
            var threat = blackboard.GetValue<EntityWrapper>(settings.Target);
            if (threat == null || threat.Removed)
            {
                EnemyUtil.Move(context.Entity, Vector2.Zero, 0f);
                return Node.Status.Failure;
            }

            EnemyUtil.Move(context.Entity, context.Entity.Position2 - threat.Position2, settings.AccelerationScaling);
            return Node.Status.InProgress;
        }));

    /// <summary>
    /// Walks the route through the world's path nodes, one point per run: it heads for the next
    /// point, and on arrival stores the stop time drawn for that point (for the idle that follows)
    /// and succeeds. Fails when the route names no node of the world.
    /// </summary>
    public static BehaviorTree Patrol(PatrolBTSettings settings)
    {
        int[] route = settings.PatrolRoute.Split('-', StringSplitOptions.RemoveEmptyEntries)
            .Select(index => int.TryParse(index, out int i) ? i : -1).ToArray();
        int position = Math.Clamp(settings.PatrolRouteStartIndex, 0, Math.Max(0, route.Length - 1));
        int step = 1;

        return Tree(
            new PlayAnimation(settings.MoveAnim),
            new Custom((context, blackboard, _) =>
            {
                if (route.Length == 0 || !EnemyUtil.TryGetPathNode(context.Entity, route[position], out var node))
                {
                    return Node.Status.Failure;
                }

                blackboard.SetValue(settings.CurrentPatrolPointPosition, (Vector2?)null);
                Vector2 offset = node.Position - context.Entity.Position2;
                if (offset.Length() > 4f)
                {
                    EnemyUtil.Move(context.Entity, offset, settings.PatrolSpeed);
                    return Node.Status.InProgress;
                }

                EnemyUtil.Move(context.Entity, Vector2.Zero, 0f);
                blackboard.SetValue(settings.CurrentPatrolPointStopTime, ObteRa.ServerGlobals.Random.NextFloat(node.MinStopTime, node.MaxStopTime));

                // The next point along the route, turning back at its ends when ping-ponging.
                if (settings.PatrolMode == PatrolMode.PingPong && route.Length > 1 && (position + step < 0 || position + step >= route.Length))
                {
                    step = -step;
                }

                position = ((position + step) % route.Length + route.Length) % route.Length;
                return Node.Status.Success;
            }));
    }

    /// <summary>
    /// Succeeds by chance after each finished run of the tree (an attack), the chance starting at
    /// initialChance and growing by progression each run, and always once maxInARow runs were
    /// made; the count starts over when it succeeds.
    /// </summary>
    public static Node ExitOnChanceCondition(Blackboard blackboard, BehaviorTree? tree, float initialChance, float progression, int maxInARow)
    {
        string countKey = $"exitOnChance:{RuntimeHelpers.GetHashCode(tree)}";
        return new CustomBool(() =>
        {
            int count = blackboard.GetValue<int>(countKey) + 1;
            bool exit = count >= maxInARow || ObteRa.ServerGlobals.Random.NextSingle() < initialChance + progression * (count - 1);
            blackboard.SetValue(countKey, exit ? 0 : count);
            return exit;
        });
    }

    private static BehaviorTree Tree(params Node[] nodes)
    {
        var sequence = new Sequence();
        sequence.Children.AddRange(nodes);
        return new BehaviorTree(sequence);
    }
}

/// <summary>
/// Waits a time drawn anew between min and max seconds each time it starts.
/// </summary>
public class RandomWait(float min, float max) : Node
{
    private float? _duration;
    private float _elapsed;

    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        _duration ??= ObteRa.ServerGlobals.Random.NextFloat(min, max);
        _elapsed += context.deltaTime;
        return _elapsed >= _duration ? Status.Success : Status.InProgress;
    }

    public override void Reset()
    {
        _duration = null;
        _elapsed = 0;
    }
}

/// <summary>
/// Moves toward the entity under the key. With stopWhenClose it succeeds within stopDistance;
/// otherwise it keeps following. Fails when the entity is gone.
/// </summary>
public class Follow(string entityKey, float speed, float stopDistance, bool stopWhenClose) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        if (!Places.TryGetPosition(context, blackboard.GetValue<object>(entityKey), out Vector2 target))
        {
            EnemyUtil.Move(context.Entity, Vector2.Zero, 0f);
            return Status.Failure;
        }

        Vector2 offset = target - context.Entity.Position2;
        if (stopWhenClose && offset.Length() <= stopDistance)
        {
            EnemyUtil.Move(context.Entity, Vector2.Zero, 0f);
            return Status.Success;
        }

        EnemyUtil.Move(context.Entity, offset, speed);
        return Status.InProgress;
    }
}

/// <summary>
/// Fails a child that runs longer than the time limit (a creature stuck on its way).
/// </summary>
public class Timeout(Node child, float seconds) : Node
{
    private float _elapsed;

    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        _elapsed += context.deltaTime;
        Status status = child.Update(context, blackboard, args);
        if (status == Status.InProgress && _elapsed >= seconds)
        {
            EnemyUtil.Move(context.Entity, Vector2.Zero, 0f);
            return Status.Failure;
        }

        return status;
    }

    public override void Reset()
    {
        _elapsed = 0;
        child.Reset();
    }
}

public static class NodeExtensions
{
    public static Node WithTimeout(this Node node, float seconds) => new Timeout(node, seconds);
}
