/*
 * Picks positions in a spherical shell around the origin. It draws an azimuth in [0, 2π], an
 * inclination in [0, π] and a radius, then converts them to Cartesian coordinates.
 */
using System;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models.Particle.SpawnArea;

public class SphereSpawnArea : ISpawnArea
{
    public float MaxRadius;
    public float MinRadius;

    public SphereSpawnArea() : this(0, 0)
    {
        
    }
    
    /// <summary>
    /// The arguments go maximum radius first, then minimum.
    /// </summary>
    public SphereSpawnArea(float maxRadius, float minRadius)
    {
        SetSize(maxRadius, minRadius);
    }

    public void SetSize(float maxRadius, float minRadius)
    {
        MaxRadius = maxRadius;
        MinRadius = minRadius;
    }
    public Vector3 GetRandomPosition(Random randomSource)
    {
        var azimuth = RandomHelper.NextFloat(randomSource, 0f, MathF.PI * 2);
        var inclination = RandomHelper.NextFloat(randomSource, 0f, MathF.PI);
        var radius = RandomHelper.NextFloat(randomSource, MinRadius, MaxRadius);
        // Inclination is measured from +Z: inclination 0 gives (0,0,radius), and inclination π/2
        // with azimuth 0 and radius 3 gives (3,0,0).
        var x = radius * MathF.Sin(inclination) * MathF.Cos(azimuth);
        var y = radius * MathF.Sin(inclination) * MathF.Sin(azimuth);
        var z = radius * MathF.Cos(inclination);
        return new Vector3(x, y, z);
    }
}
