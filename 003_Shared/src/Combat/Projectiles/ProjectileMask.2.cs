namespace Shared.Combat.Projectiles;

/// <summary>
/// Emitter, AudioEvent and OnRemoveAudio also set the Position bit, so checking one of them also
/// requires a position.
/// </summary>
[Flags]
public enum ProjectileMask : short
{
    None = 0,
    Position = 1 << 0,
    Velocity = 1 << 1,
    Drawable = 1 << 2,
    Collision = 1 << 3,
    Casted = 1 << 4,
    Animated = 1 << 5,
    Area = 1 << 6,
    Damage = 1 << 7,
    Emitter = 1 << 8 | Position,
    Lightsource = 1 << 9,
    MeshTransform = 1 << 10,
    Attachable = 1 << 11,
    AudioEvent = 1 << 12 | Position,
    OnRemoveAudio = 1 << 13 | Position,
    /// <summary>
    /// Composite masks used to test several required components at once.
    /// </summary>
    Movable = Position | Velocity,
    Collidable = Position | Collision,
    Aoe = Area | Position
}
