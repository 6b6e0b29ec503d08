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
    Eating,
    // The same values under the names that the client uses.
    PUNCH = Constructing,
    Hammering = Constructing,
    CHOP = WoodChopping,
    SLASH_AND_HIT = OpeningObject,
    MiningKneeled = OpeningObject,
    SIMPLE = OpeningObject,
    ENGINE = Repair,
    Repairing = Repair,
    SWEAT = ConstructingFail,
    // Values that only the client tells apart.
    Spell = 7,
    // The spell's item held up in the left hand.
    OnLeftHand = Spell
}
