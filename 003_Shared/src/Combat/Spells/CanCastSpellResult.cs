namespace Shared.Combat.Spells;

/// <summary>
/// FailSilent rejects the cast without telling the player.
/// </summary>
public enum CanCastSpellResult
{
    CanCast,
    FailSilent,
    FailWithWarning,

    // The names the client's spells give the outcomes: success is CanCast, each of the others
    // rejects the cast.
    Ok = CanCast,
    Success = CanCast,
    Fail,
    False,
    Error,
    CouldNotCast,
    CooldownNotReady,
    NotCastRequirementsMet,
    EntityDoesntExist,
    EntityBlocked,
    // The server's names for the two refusals: a plain no, and one that is told (to a player).
    No = FailSilent,
    WhileCasting = FailWithWarning
}
