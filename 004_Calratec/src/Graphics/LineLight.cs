/*
 * A light along a line segment: start Position, unit Direction and Length, plus a colour. Both
 * constructors set a fixed beam colour and zero the pulse settings and Time.
 */
using Microsoft.Xna.Framework;

namespace Calratec.Graphics;

public struct LineLight
{
    /// <summary>
    /// The direction is normalized here, so callers may pass any non-zero length.
    /// </summary>
    public LineLight(Vector3 position, Vector3 direction, float length, Vector3 color)
    {
        Length = length;
        Color = color;
        Position = position;
        Direction = Vector3.Normalize(direction);
        BeamColor = new Vector3(50.0f, 10.0f, 5.0f);
        PulseStrength = 0.0f;
        PulseFrequency = 0.0f;
        Time = 0.0f;
    }

    /// <summary>
    /// Derives the segment from two endpoints: (0,0,0) to (0,0,4) gives Length 4 and Direction
    /// (0,0,1).
    /// </summary>
    public LineLight(Vector3 lineStart, Vector3 lineEnd, Vector3 color)
    {
        Direction = lineEnd - lineStart;
        Length = Direction.Length();
        Direction /= Length;
        Position = lineStart;
        Color = color;
        BeamColor = new Vector3(50.0f, 10.0f, 5.0f);
        PulseStrength = 0.0f;
        PulseFrequency = 0.0f;
        Time = 0.0f;
    }
	
    public Vector3 Direction;
    public float Length;
    public Vector3 Position;
    public Vector3 Color;
    public Vector3 BeamColor;
    public float PulseStrength;
    public float PulseFrequency;
    public float Time;
}
