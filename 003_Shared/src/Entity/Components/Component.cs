namespace Shared.Entity.Components;

/// <summary>
/// Bits 2 and 9 are unused.
/// </summary>
[Flags]
public enum Component : uint
{
    None = 0,
    General = 1U << 0,
    Controller = 1U << 1,
    Aggressive = 1U << 3,
    Collision = 1U << 4,
    Health = 1U << 5,
    Stats = 1U << 6,
    Interactable = 1U << 7,
    LightSource = 1U << 8,
    Movable = 1U << 10,
    Carrier = 1U << 11,
    MeshTransform = 1U << 12,
    Knockback = 1U << 13,
    Stun = 1U << 14,
    DropTable = 1U << 15,
    Faction = 1U << 16,
    Furniture = 1U << 17,
    TextureTransform = 1U << 18,
    Grouped = 1U << 19,
    /// <summary>
    /// Twice the highest bit minus one sets every bit up to Grouped, including the unused ones.
    /// </summary>
    All = 2 * Grouped - 1,
}
