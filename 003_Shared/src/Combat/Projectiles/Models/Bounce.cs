/*
 * Bounce spell component with a single integer Count.
 */
namespace Shared.Combat.Projectiles.Models;

public struct Bounce
{
    public int Count;
}
