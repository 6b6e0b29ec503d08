namespace ObteRa.Entities.ControllerSets.TurtleNew;

public static class ServerTurtleController
{
    /// <summary>
    /// Seconds after a throw during which a sliding turtle still counts as thrown.
    /// </summary>
    public const float IsConsideredThrownDuration = 0.5f;
}
