namespace ObteRa.Entities.CommonTasks;

/// <summary>
/// How a path is looked for; the entities here walk straight toward their goal.
/// </summary>
public class PathFindTaskArgs
{
}
