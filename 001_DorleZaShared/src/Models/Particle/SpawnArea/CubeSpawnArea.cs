/*
 * Defines a box-shaped spawn region by its low and high corners and picks positions inside it one
 * axis at a time. The readonly Positioning decides how a size becomes corners: starting at the
 * origin, centred on it, or centred in X and Y with Z starting at 0. The corners are public
 * fields, so setting them directly skips SetSize.
 */
using System;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models.Particle.SpawnArea;

public class CubeSpawnArea : ISpawnArea
{
    public Vector3 LowCorner;
    public Vector3 HighCorner;
    public readonly RectanglePositioning Positioning;

    /// <summary>
    /// Starts with size zero, so both corners are at the origin until SetSize is called.
    /// </summary>
    public CubeSpawnArea(RectanglePositioning positioning)
        : this(Vector3.Zero, positioning)
    {
        
    }
        
    public CubeSpawnArea(Vector3 size, RectanglePositioning positioning)
    {
        // Positioning is assigned before SetSize because SetSize branches on it.
        Positioning = positioning;
        SetSize(size);
    }

    /// <summary>
    /// Gives back the size passed to SetSize in each positioning mode, because every mode puts the
    /// corners exactly that size apart.
    /// </summary>
    public Vector3 Size => HighCorner - LowCorner;

    /// <summary>
    /// For size (4,2,6): None gives corners (0,0,0) and (4,2,6), Center gives (-2,-1,-3) and
    /// (2,1,3), and CenterFloorZ gives (-2,-1,0) and (2,1,6).
    /// </summary>
    public void SetSize(Vector3 size)
    {
        switch (Positioning)
        {
            case RectanglePositioning.None:
                LowCorner.X = 0;
                HighCorner.X = size.X;
                LowCorner.Y = 0;
                HighCorner.Y = size.Y;
                LowCorner.Z = 0;
                HighCorner.Z = size.Z;
                break;
            case RectanglePositioning.Center:
                LowCorner.X = -size.X / 2f;
                HighCorner.X = size.X / 2f;
                LowCorner.Y = -size.Y / 2f;
                HighCorner.Y = size.Y / 2f;
                LowCorner.Z = -size.Z / 2f;
                HighCorner.Z = size.Z / 2f;
                break;
            case RectanglePositioning.CenterFloorZ:
                LowCorner.X = -size.X / 2f;
                HighCorner.X = size.X / 2f;
                LowCorner.Y = -size.Y / 2f;
                HighCorner.Y = size.Y / 2f;
                LowCorner.Z = 0;
                HighCorner.Z = size.Z;
                break;
            default:
                // A Positioning value outside these three cases throws, so the constructor throws
                // too.
                throw new ArgumentOutOfRangeException(nameof(Positioning), Positioning, null);
        }
    }
    /// <summary>
    /// Each coordinate is drawn on its own with the matching corner components as bounds.
    /// </summary>
    public Vector3 GetRandomPosition(Random randomSource)
    {
        return new Vector3(
            RandomHelper.NextFloat(randomSource, LowCorner.X, HighCorner.X),
            RandomHelper.NextFloat(randomSource, LowCorner.Y, HighCorner.Y),
            RandomHelper.NextFloat(randomSource, LowCorner.Z, HighCorner.Z));
    }
}
