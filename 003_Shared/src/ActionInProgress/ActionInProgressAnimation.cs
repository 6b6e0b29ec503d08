namespace Shared.ActionInProgress;

/// <summary>
/// Numbering starts at 1, so 0 is not a valid animation.
/// </summary>
public enum ActionInProgressAnimation
{
    Constructing = 1,
    WoodChopping,
    OpeningObject,
    Repair,
    ConstructingFail,
    Eating
}
