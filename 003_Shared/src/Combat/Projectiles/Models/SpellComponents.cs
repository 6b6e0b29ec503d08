/*
 * Bit flags for spell components, combined with |; for example, Piercing|Aoe = 1|16 = 17.
 */
namespace Shared.Combat.Projectiles.Models;

[Flags]
public enum SpellComponents
{
    None = 0,
    Piercing = 1 << 0,
    Backstab = 1 << 1,
    Bounce = 1 << 2,
    TerrainPiercing = 1 << 3,
    Aoe = 1 << 4,
    Knockback = 1 << 5
}
