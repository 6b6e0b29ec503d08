/*
 * Component holding a 3D knockback velocity and a knockback duration.
 */
using DorleZa.Shared.Attributes;
using Microsoft.Xna.Framework;

namespace Shared.Entity.Components;

[EntityComponent]
public struct KnockbackComponent
{
    public Vector3 KnockbackVelocity;
    public float KnockbackDuration;
}
