/*
 * Radius and colour vector for the light source attached to a projectile.
 */
using Microsoft.Xna.Framework;

namespace Calratec.Data;

public struct ProjectileLightSourceArgs
{
    public float Radius;
    public Vector3 Color;
}
