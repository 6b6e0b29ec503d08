/*
 * A SpellComponents mask together with settings for Piercing, Bounce, Aoe and Backstab.
 */
namespace Shared.Combat.Projectiles.Models;

public struct SpellData
{
    public SpellComponents Mask;
    public Piercing Piercing;
    public Bounce Bounce;
    public Aoe Aoe;
    public Backstab Backstab;
}
