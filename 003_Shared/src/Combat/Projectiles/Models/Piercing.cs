/*
 * Piercing spell component with a single integer Count.
 */
namespace Shared.Combat.Projectiles.Models;

public struct Piercing
{
    public int Count;
}
