using Microsoft.Xna.Framework;
using System;

namespace DorleZa.Shared.Models.Particle.SpawnArea;

public interface ISpawnArea
{
    /// <summary>
    /// The caller supplies the Random, so it controls seeding and sharing.
    /// </summary>
    Vector3 GetRandomPosition(Random randomSource);
}
