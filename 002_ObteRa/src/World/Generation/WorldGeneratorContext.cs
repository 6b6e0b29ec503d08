/*
 * Static state shared during world generation: the generator, a random source, a progress callback
 * taking a float and text, and flags to skip pois, stop generation or mark a crash.
 */
using System;

namespace ObteRa.World.Generation
{
    public static class WorldGeneratorContext
    {
        public static WorldGenerator WorldGenerator;
        public static Random Random;
        public static bool DisablePois = false;
        public static Action<float, string> GeneratorProgressCallback;
        public static bool StopGenerating = false;
        public static bool WorldGeneratorCrash = false;
    }
}
