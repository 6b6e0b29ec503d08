/*
 * A three-dimensional position vector plus a rotation angle.
 */
using Microsoft.Xna.Framework;

namespace Calratec.Graphics;

public struct Position
{
    public Vector3 Vector;
    public float Angle;
}
