/*
 * State for floating motion: angle, distance, time and speed, coefficients A, B and C, and two
 * positions with a velocity.
 */
using Microsoft.Xna.Framework;

namespace Calratec.Graphics;

public struct FloatyComponent
{
    public float Angle;
    public float Distance;
    public float Time;
    public float Speed;
    public float A;
    public float B;
    public float C;
    public Vector3 Pos;
    public Vector3 Velocity;
    public Vector3 Pos2;
}
