/*
 * Picks positions in a hollow cylinder: a point in the XY plane from a hollow circle scaled by
 * MaxRadius, and a Z height drawn between MinHeight and MaxHeight.
 */
using System;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models.Particle.SpawnArea;

public class CylinderSpawnArea : ISpawnArea
{
    public float MaxRadius;
    public float MinRadius;
    public float MaxHeight;
    public float MinHeight;

    public CylinderSpawnArea() : this(0, 0, 0, 0)
    {
        
    }
    
    /// <summary>
    /// The arguments go maximum first, then minimum, for both radius and height; minHeight defaults
    /// to 0.
    /// </summary>
    public CylinderSpawnArea(float maxRadius, float minRadius, float maxHeight, float minHeight = 0)
    {
        SetSize(maxRadius, minRadius, maxHeight, minHeight);
    }

    public void SetSize(float maxRadius, float minRadius, float maxHeight, float minHeight)
    {
        MaxRadius = maxRadius;
        MinRadius = minRadius;
        MaxHeight = maxHeight;
        MinHeight = minHeight;
    }
    
    public Vector3 GetRandomPosition(Random randomSource)
    {
        // The inner radius is passed as a fraction of MaxRadius and the point is then multiplied
        // by MaxRadius. For example, MinRadius 2 and MaxRadius 8 give a ratio of 0.25 and a scale
        // of 8.
        var ratio = MinRadius / MaxRadius;
        var pos2D = RandomHelper.NextPointInHollowCircle(randomSource, ratio) * MaxRadius;
        var height = RandomHelper.NextFloat(randomSource, MinHeight, MaxHeight);
        return new Vector3(pos2D.X, pos2D.Y, height);
    }
}
