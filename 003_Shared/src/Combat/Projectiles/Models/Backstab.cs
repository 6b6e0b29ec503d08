/*
 * Backstab spell component holding only its damage multiplier.
 */
namespace Shared.Combat.Projectiles.Models;

public struct Backstab
{
    public float DamageMultiplier;
}
