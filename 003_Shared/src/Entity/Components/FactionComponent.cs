/*
 * Per-entity component holding two [Flags] bit sets: the factions an entity belongs to and extra
 * entity flags.
 */
using DorleZa.Shared.Attributes;

namespace Shared.Entity.Components;

[EntityComponent]
public struct FactionComponent
{
    public FactionMask FactionMask;
    public EntityFlags EntityFlags;
}

[Flags]
public enum EntityFlags
{
    None = 0,
    DoNotGenerateThreat = 1,
    Wall = 2
}

[Flags]
public enum FactionMask
{
    None     = 0,
    /// <summary>
    /// Each faction is a distinct bit, so Player | Undead gives 3 and one mask can hold several
    /// factions.
    /// </summary>
    Player   = 1 << 0, // 1
    Undead   = 1 << 1, // 2
    Satyr    = 1 << 2, // 4
    Wildlife = 1 << 3, // 8
    WildlifePredator = 1 << 4, // 16
    Desert = 1 << 5, // 32
    Volcanic = 1 << 6, // 64
    Cyclops = 1 << 7, // 128
    Talos = 1 << 8, // 256
    // Values that only the client tells apart.
    Other = 1 << 9,
    // A player who fights other players.
    PvpPlayerFaction = 1 << 10
}
