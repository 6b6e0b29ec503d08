/*
 * Builds a fixed 96-entry table of values 0–2. Seed 0 makes every run produce the same sequence.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace Calratec.World.AutoTile;

public static class RandomTilePattern
{    
    public static int[] RandomXy6;

    static RandomTilePattern()
    {
        // Generate
        int size = 3;
        RandomXy6 = new int[size * 32];
        Random random = new Random(0);

        int ignoredValue = -1;

        for (int i = 0; i < RandomXy6.Length; i++)
        {
            int value = random.Next(size);

            // Redraws until the value differs from the previous one, so no two adjacent entries
            // are equal.
            while (value == ignoredValue)
            {
                value = random.Next(size);
            }

            ignoredValue = value;

            RandomXy6[i] = value;
        }
    }
}
