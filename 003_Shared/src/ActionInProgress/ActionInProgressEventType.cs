namespace Shared.ActionInProgress;

/// <summary>
/// Zones of the action progress bar, with fail equal to 0.
/// </summary>
public enum ActionInProgressEventType
{
    FailArea = 0,
    HitArea,
    CritArea,
    // The same values under the names that the client uses.
    Bad = FailArea,
    Normal = HitArea,
    Crit = CritArea,
    Action = HitArea,
    CriticalAction = CritArea
}
