using DorleZa.Shared.Models;

namespace ObteRa;

/// <summary>
/// Values of the game itself that client and server agree on: the version a client presents when
/// it connects, and the experience a spell hit gives when the spell names no amount.
/// </summary>
public static class GameplayGlobals
{
    public static readonly ReleaseVersion Version = new(1, 0, 0, 0);

    public const float BaseExperienceGainOnSpellHit = 1f;
}
