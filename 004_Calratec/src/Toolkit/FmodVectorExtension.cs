/*
 * Converts XNA Vector3 positions into FMOD VECTOR values, either copied as they are or flattened
 * into tile units on the screen.
 */
using FMOD;
using Microsoft.Xna.Framework;
using DorleZa.Shared.Helpers;
using Shared;

namespace Calratec.Toolkit;

public static class FmodVectorExtension
{
    /// <summary>
    /// Z is subtracted from Y so that height moves the point up the screen. With an InverseTileSize
    /// of 1/32, the point (64, 96, 32) becomes (2, 2, 0).
    /// </summary>
    public static VECTOR ToFmodScreenSpace(this Vector3 position)
    {
        return new VECTOR
        {
            x = position.X * SharedGlobals.InverseTileSize,
            y = (position.Y - position.Z) * SharedGlobals.InverseTileSize,
            z = 0f
        };
    }
    
    public static VECTOR ToFmod(this Vector3 position)
    {
        return new VECTOR
        {
            x = position.X,
            y = position.Y,
            z = position.Z
        };
    }
}
