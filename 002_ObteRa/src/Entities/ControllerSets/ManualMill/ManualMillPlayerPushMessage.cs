namespace ObteRa.Entities.ControllerSets.ManualMill;

/// <summary>
/// A player pushes a mill's spinner: which way (-1 or 1), or 0 when it stops pushing.
/// </summary>
public class ManualMillPlayerPushMessage
{
    public Guid EntityId;
    public int PushDirection;
}
