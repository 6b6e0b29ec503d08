using System;

namespace DorleZa.Shared.Collision;

/// <summary>
/// All eight bits of the byte are taken; another mask needs a wider type.
/// </summary>
[Flags]
public enum CollisionMasks : byte
{
    None = 0b_0000_0000,
    Low = 0b_0000_0001,
    Resource = 0b_0000_0010,
    Cart = 0b_0000_0100,
    ObjectInCart = 0b_0000_1000,
    Player = 0b_0001_0000,
    DropOffZone = 0b_0010_0000,
    Citizen = 0b_0100_0000,
    Creature = 0b_1000_0000,
}
