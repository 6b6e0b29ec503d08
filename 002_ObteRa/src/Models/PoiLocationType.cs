using System;

namespace ObteRa.Models;

/// <summary>
/// Flags use powers of two so locations combine, e.g. Hidden | Dungeon is 48.
/// </summary>
[Flags]
public enum PoiLocationType : byte
{
    None = 0,
    Clearing = 1,
    AgainstWall = 2,
    DryOnly = 4,
    WetOnly = 8,
    Hidden = 16,
    Dungeon = 32,
    /// <summary>
    /// Open ground wide enough for the large camps of the desert; WideWater is the same near water.
    /// </summary>
    Wide = 64,
    WideWater = 128,
}
