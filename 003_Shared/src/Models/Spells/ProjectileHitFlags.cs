namespace Shared.Models.Spells;

/// <summary>
/// Bit flags: combine with | and test with HasFlag or a mask, never by equality alone.
/// </summary>
[System.Flags]
public enum ProjectileHitFlags
{
    /// <summary>
    /// No faction is allowed
    /// </summary>
    None = 0,

    /// <summary>
    /// Targets outside the caster's faction; also the Default value below.
    /// </summary>
    NoSharedFaction = 1,

    /// <summary>
    /// Same faction 
    /// </summary>
    SharedFaction = 2,

    /// <summary>
    /// Player themselves
    /// </summary>
    Caster = 4,
    /// <summary>
    /// Named combinations share bit values, so one value can print as several names.
    /// </summary>
    Default = NoSharedFaction,
    FriendlyAoE = SharedFaction | Caster,
    EnemiesAndCaster = NoSharedFaction | Caster,
    Everyone = NoSharedFaction | SharedFaction | Caster,
    /// <summary>
    /// Everything but the caster: bits 1 and 2 give the value 3.
    /// </summary>
    EveryoneElse = NoSharedFaction | SharedFaction,
    // The same values under the names that the client uses.
    Enemy = NoSharedFaction,
    Enemies = NoSharedFaction,
    NotHostile = NoSharedFaction,
    NoPlayerHit = NoSharedFaction,
    Physical = Default,
    CheckSelfCast = Caster,
    Monsters = NoSharedFaction,
    Player = Caster,
    // Flags that only the client's casts set.
    CheckStats = 8,
    AcceptsOwnerOverride = 16
}
