namespace Shared.Combat.Spells;

/// <summary>
/// FailSilent rejects the cast without telling the player.
/// </summary>
public enum CanCastSpellResult
{
    CanCast,
    FailSilent,
    FailWithWarning,

    // The names the client's spells give the outcomes: success is CanCast; the client's
    // SpellManager stops a cast silently on CooldownNotReady and with a warning on CouldNotCast,
    // so each other refusal is one of the two: warned only where a caster or target is missing.
    Ok = CanCast,
    Success = CanCast,
    CooldownNotReady = FailSilent,
    CouldNotCast = FailWithWarning,
    Fail = FailSilent,
    False = FailSilent,
    Error = FailSilent,
    NotCastRequirementsMet = FailSilent,
    EntityBlocked = FailSilent,
    EntityDoesntExist = FailWithWarning,
    // The server's names for the two refusals: a plain no, and one that is told (to a player).
    No = FailSilent,
    WhileCasting = FailWithWarning
}
