using System;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models.Particle.SpawnArea
{
    /// <summary>
    /// A shape that returns a spawn offset sampled from the given random source.
    /// </summary>
    public interface ISpawnArea
    {
        Vector3 GetRandomPosition(Random randomSource);
    }
}
