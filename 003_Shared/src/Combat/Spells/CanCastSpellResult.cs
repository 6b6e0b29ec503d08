namespace Shared.Combat.Spells;

/// <summary>
/// FailSilent rejects the cast without telling the player.
/// </summary>
public enum CanCastSpellResult
{
    CanCast,
    FailSilent,
    FailWithWarning
}
