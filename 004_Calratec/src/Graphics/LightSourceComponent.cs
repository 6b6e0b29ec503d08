/*
 * Light radius and colour vector stored as a component.
 */
using Microsoft.Xna.Framework;

namespace Calratec.Graphics;

public struct LightSourceComponent
{
    public float Radius;
    public Vector3 Color;
}
