/*
 * Describes a debris particle's sprite sheet, offset and orientation. DebrisParticleFrames holds
 * an inclusive frame-index range and draws a random index from it.
 */
using System;
using System.Runtime.CompilerServices;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.Data;

public class DebrisParticleData
{
    public required string Id;
    public required Vector3 Offset;
    public required SpriteSheet SpriteSheet;
    public required DebrisParticleFrames Frames;
    public bool Vertical;
}

public readonly struct DebrisParticleFrames
{
    public readonly int MinIndex;
    public readonly int MaxIndex;

    public DebrisParticleFrames(int min, int max)
    {
        MinIndex = min;
        MaxIndex = max;
    }

    /// <summary>
    /// MaxIndex is raised by one because Random.Next excludes its upper bound. For example, (3, 6)
    /// can return 3, 4, 5 or 6.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
    public int Next(Random r) => r.Next(MinIndex, MaxIndex + 1);
}
