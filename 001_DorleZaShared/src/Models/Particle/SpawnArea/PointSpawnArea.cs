/*
 * A spawn region that is a single point: every position is the origin, and the Random is never
 * read, so its sequence does not advance.
 */
using System;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models.Particle.SpawnArea;

public class PointSpawnArea : ISpawnArea
{
    public Vector3 GetRandomPosition(Random randomSource)
    {
        return Vector3.Zero;
    }
}
