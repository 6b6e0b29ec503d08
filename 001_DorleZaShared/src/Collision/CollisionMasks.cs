using System;

namespace DorleZa.Shared.Collision;

/// <summary>
/// The first eight bits are the groups of the world's objects; the client adds projectiles,
/// attacks, interaction probes, destructible objects and objects that all others ignore.
/// </summary>
[Flags]
public enum CollisionMasks : ushort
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
    Projectile = 1 << 8,
    Offensive = 1 << 9,
    Interaction = 1 << 10,
    Destructible = 1 << 11,
    IgnoreAll = 1 << 12,

    // The same groups under the names the client uses.
    PLAYER = Player,
    PlayerCollisionGroup = Player,
    HOSTILE_PROJECTILE = Projectile,

    // What a dash adds to the player's ignored groups, taken away again when it ends.
    MASK_COLLISION_PLAYER_INTERACTION_COLLIDE = Player | Interaction,
    MASK_ENTITY_COLLISION = Projectile | Offensive,
}
