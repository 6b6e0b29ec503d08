namespace ObteRa.Entities.CommonTasks;

/// <summary>
/// How a path is looked for; the entities here walk straight toward their goal.
/// </summary>
public class PathFindTaskArgs
{
    /// <summary>
    /// The approach gives up after a random time between these, in seconds.
    /// </summary>
    public (float Min, float Max) ApproachTime = (4, 6);
    public float GoalPositionStopDistance = 8;
    /// <summary>
    /// The goal is set again as soon as the target moved this far from where it was then.
    /// </summary>
    public float FasterPathRecalculationDistance = 64;
    /// <summary>
    /// The approach ends this close to the target entity (never, at 0).
    /// </summary>
    public float TargetEntityStopDistance;
}
