using DorleZa.Shared.Helpers;
using Shared.Entity;

namespace BehaviorMachine;

public class Success : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args) => Status.Success;
}

public class Running : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args) => Status.InProgress;
}

/// <summary>
/// Succeeds when its child fails, and fails when it succeeds.
/// </summary>
public class Inverter(Node child) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args) => child.Update(context, blackboard, args) switch
    {
        Status.Success => Status.Failure,
        Status.Failure => Status.Success,
        _ => Status.InProgress,
    };

    public override void Reset() => child.Reset();
}

/// <summary>
/// Runs for the given time (seconds, or seconds read from the blackboard), then succeeds.
/// </summary>
public class Wait : Node
{
    private readonly BBVar<float> _duration;
    private float _elapsed;

    public Wait(float duration) => _duration = duration;

    public Wait(string durationKey) => _duration = durationKey;

    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        _elapsed += context.deltaTime;
        return _elapsed >= _duration.Get(blackboard) ? Status.Success : Status.InProgress;
    }

    public override void Reset() => _elapsed = 0;
}

public class Custom(Func<BTUpdateContext, Blackboard, object[], Node.Status> action) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args) => action(context, blackboard, args);
}

/// <summary>
/// Runs the action and succeeds.
/// </summary>
public class CustomVoid : Node
{
    private readonly Action<BTUpdateContext, Blackboard, object[]> _action;

    public CustomVoid(Action action) => _action = (_, _, _) => action();

    public CustomVoid(Action<BTUpdateContext, Blackboard, object[]> action) => _action = action;

    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        _action(context, blackboard, args);
        return Status.Success;
    }
}

/// <summary>
/// Succeeds when the check holds, fails otherwise.
/// </summary>
public class CustomBool : Node
{
    private readonly Func<BTUpdateContext, Blackboard, object[], bool> _check;

    public CustomBool(Func<bool> check) => _check = (_, _, _) => check();

    public CustomBool(Func<BTUpdateContext, Blackboard, object[], bool> check) => _check = check;

    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args) =>
        _check(context, blackboard, args) ? Status.Success : Status.Failure;
}

/// <summary>
/// Succeeds when the flag under the key has the given value (a missing flag is false).
/// </summary>
public class BoolCondition(string key, bool value = true) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args) =>
        blackboard.GetValue<bool>(key) == value ? Status.Success : Status.Failure;
}

public enum ComparisonOperators
{
    Equal,
    NotEqual,
    LessThan,
    LessThanOrEqual,
    GreaterThan,
    GreaterThanOrEqual,
}

/// <summary>
/// Succeeds when the number under the key compares with the value as asked.
/// </summary>
public class NumericalCondition<T>(string key, ComparisonOperators comparison, T value) : Node where T : IComparable<T>
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        int order = blackboard.GetValue<T>(key).CompareTo(value);
        bool holds = comparison switch
        {
            ComparisonOperators.Equal => order == 0,
            ComparisonOperators.NotEqual => order != 0,
            ComparisonOperators.LessThan => order < 0,
            ComparisonOperators.LessThanOrEqual => order <= 0,
            ComparisonOperators.GreaterThan => order > 0,
            _ => order >= 0,
        };
        return holds ? Status.Success : Status.Failure;
    }
}

public static class NumericalExpressions
{
    /// <summary>
    /// A condition on the number under this key: key.NumericalExpr(GreaterThan, 0f).
    /// </summary>
    public static Node NumericalExpr(this string key, ComparisonOperators comparison, float value) =>
        new NumericalCondition<float>(key, comparison, value);
}

public class SetVariable<T>(string key, T value) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        blackboard.SetValue(key, value);
        return Status.Success;
    }
}

/// <summary>
/// Succeeds when nothing is stored under the key.
/// </summary>
public class IsNull<T>(string key) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args) =>
        blackboard.TryGetValue(key, out T value) && value != null ? Status.Failure : Status.Success;
}

/// <summary>
/// Counts the seconds since it started into the key; it runs until its tree is started over.
/// </summary>
public class Timer(Blackboard blackboard, string key) : Node
{
    private bool _started;

    public override Status Update(BTUpdateContext context, Blackboard _, object[] args)
    {
        blackboard.SetValue(key, _started ? blackboard.GetValue<float>(key) + context.deltaTime : 0f);
        _started = true;
        return Status.InProgress;
    }

    public override void Reset() => _started = false;
}

/// <summary>
/// While the flag under onCooldownKey is set, counts the seconds under timerKey, and clears the
/// flag once they reach the cooldown. Always succeeds.
/// </summary>
public class CooldownTimer(Blackboard blackboard, float cooldown, string timerKey, string onCooldownKey) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard _, object[] args)
    {
        if (blackboard.GetValue<bool>(onCooldownKey))
        {
            float timer = blackboard.GetValue<float>(timerKey) + context.deltaTime;
            blackboard.SetValue(timerKey, timer);
            if (timer >= cooldown)
            {
                blackboard.SetValue(onCooldownKey, false);
            }
        }

        return Status.Success;
    }
}

/// <summary>
/// Starts a cooldown: sets its flag and its timer to the start value.
/// </summary>
public class ResetCooldownTimer(string timerKey, string onCooldownKey, float startValue = 0f) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        blackboard.SetValue(timerKey, startValue);
        blackboard.SetValue(onCooldownKey, true);
        return Status.Success;
    }
}

/// <summary>
/// How the update tree of the state being checked (or the given tree) last ended.
/// </summary>
public class BehaviorTreeSucceeded(BehaviorTree? tree = null) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args) =>
        (tree ?? context.State?.UpdateBehaviorTree)?.Succeeded == true ? Status.Success : Status.Failure;
}

public class BehaviorTreeFailed(BehaviorTree? tree = null) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args) =>
        (tree ?? context.State?.UpdateBehaviorTree)?.Failed == true ? Status.Success : Status.Failure;
}

/// <summary>
/// Succeeds when the tree has ended, whether it succeeded or failed.
/// </summary>
public class BehaviorTreeTerminated(BehaviorTree? tree = null) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args) =>
        (tree ?? context.State?.UpdateBehaviorTree)?.Terminated == true ? Status.Success : Status.Failure;
}

/// <summary>
/// Succeeds while it is night in the game.
/// </summary>
public class IsNight : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args) =>
        ObteRa.ServerSystems.TimeServerSystem.HourIsNight((float)ObteRa.ServerGameState.Time.TimeOfDay.TotalHours) ? Status.Success : Status.Failure;
}

/// <summary>
/// Succeeds when the entity stands in one of the biomes.
/// </summary>
public class IsInBiome(params string[] biomeIds) : Node
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        string[,] biomes = ObteRa.ServerGameState.BiomeIds;
        Point tile = (context.Entity.Position2 / ObteRa.ServerGameState.Config.TileSize.ToVector2()).ToPoint();
        if (tile.X < 0 || tile.Y < 0 || tile.X >= biomes.GetLength(0) || tile.Y >= biomes.GetLength(1))
        {
            return Status.Failure;
        }

        return biomeIds.Contains(biomes[tile.X, tile.Y]) ? Status.Success : Status.Failure;
    }
}
