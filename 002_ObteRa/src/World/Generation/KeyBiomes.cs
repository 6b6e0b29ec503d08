using ObteRa.Database;
using ObteRa.World.Generation.Biomes;
using Shared.Models;
using System.Runtime.CompilerServices;

namespace ObteRa.World.Generation
{
    /// <summary>
    /// These biomes spawn first and supersede other biomes
    /// </summary>
    public enum KeyBiomes
    {
        /// <summary>
        /// Plain ordinals from zero, with Town first and Placeholder last.
        /// </summary>
        Town,
        Desert,
        Lake,
        Volcano,
        Forest,
        Placeholder,
    }
}
