/*
 * A light's radius and its color as a three-component vector.
 */
using Microsoft.Xna.Framework;

namespace Shared.Combat.Projectiles;
public struct LightSourceComponent
{
    public float Radius;
    public Vector3 Color;
}
