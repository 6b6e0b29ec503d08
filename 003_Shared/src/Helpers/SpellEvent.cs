namespace Shared.Helpers;

/// <summary>
/// Numbering starts at 1, so a default value of 0 is no valid event.
/// </summary>
public enum SpellEvent
{
    OnEntityHit = 1,
    OnTerrainHit,
    OnSpellEnded,
    OnAnyHit,
    // The same values under the names that the client uses.
    OnHit = OnEntityHit
}
