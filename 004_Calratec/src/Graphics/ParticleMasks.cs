namespace Calratec.Graphics;
using System;

/// <summary>
/// Composite members carry their dependency bits, so setting one flag also sets what it needs.
/// </summary>
[Flags]
public enum ParticleMasks: uint
{
    None = 0,
    Position = 1,
    /// <summary>
    /// Velocity = 2 | 1 = 3, so it always implies Position.
    /// </summary>
    Velocity = 1u << 1 | Position,
    Drawable = 1u << 2 | Position,
    /// <summary>
    /// Animated = 8 | 4 | 1 = 13, which pulls in Drawable and Position.
    /// </summary>
    Animated = 1u << 3 | Drawable,
    /// <summary>
    /// This is the bare bit 8, without the Drawable and Position bits that Animated adds.
    /// </summary>
    AnimatedOnly = 1u << 3, // Use only with animated
    Fade = 1u << 4,
    /// <summary>
    /// Acceleration = 32 | 3 = 35, which includes Velocity and Position.
    /// </summary>
    Acceleration = 1u << 5 | Velocity,
    Hsldrift = 1u << 6,
    Lightsource = 1u << 7,
    Pushable = 1u << 8,
    Collision = 1u << 9,
    Gravity = 1u << 10,
    Friction = 1u << 11,
    MeshTransform = 1u << 12,
    Temperature = 1u << 13,
    Coin = 1u << 14 | Position,
    /// <summary>
    /// Roll = 32768 | 512 | 3 = 33283, which includes Collision, Velocity and Position.
    /// </summary>
    Roll = 1u << 15 | Collision | Velocity,
    Floaty = 1u << 16,
    
    /// <summary>
    /// This has the same value as Velocity (3).
    /// </summary>
    Movable = Position | Velocity,
}

public static class ParticleMasksExtensions
{
    /// <summary>
    /// True when every bit of flag is set; an empty flag always gives true.
    /// </summary>
    public static bool HasFlags(this ParticleMasks mask, ParticleMasks flag) => (mask & flag) == flag;

    public static void SetFlag(this ref ParticleMasks mask, ParticleMasks flags) => mask |= flags;

    /// <summary>
    /// Clears every bit of flags, including the bits a combined flag shares with others (removing
    /// Drawable also removes Position).
    /// </summary>
    public static void RemoveFlag(this ref ParticleMasks mask, ParticleMasks flags) => mask &= ~flags;
}
