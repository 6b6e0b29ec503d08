/*
 * Velocity held as a single three-dimensional vector component.
 */
using Microsoft.Xna.Framework;

namespace Calratec.Graphics;

public struct Velocity
{
    public Vector3 Vector;
}
