/*
 * The shared contract for spawn regions: each returns one sampled position as a Vector3 and draws
 * any randomness from the given Random.
 */
using System;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models.Particle.SpawnArea
{
    public interface ISpawnArea
    {
        Vector3 GetRandomPosition(Random randomSource);
    }
}
