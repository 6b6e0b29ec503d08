/*
 * Linear acceleration as a vector, plus an angular acceleration value.
 */
using Microsoft.Xna.Framework;

namespace Calratec.Graphics;

public struct AccelerationComponent
{
    public Vector3 Acceleration;
    public float AngleAcc;
}
