namespace Shared.Entity.Base;

/// <summary>
/// Uses a different numbering from TaskStatus, so values cannot be cast from one to the other.
/// </summary>
public enum ActionStatus : int
{
    ToBeStarted = 0,
    Running,
    Finished,
    Failed,
    CancelledByAction //Killed for some reason (used in BT, should not happen)
}
