/*
 * Gives beach tiles an entity generator that places nothing: SpawnEntity returns at once for every
 * tile. Because the constructor is private, the static Instance is the only object there is.
 */
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Models;
using static Shared.EntityIds;

namespace ObteRa.World.Generation.BiomeGenerators
{
    public class BeachBiomeEntityGenerator : IBiomeEntityGenerator
    {
        private BeachBiomeEntityGenerator()
        {
        }

        public void SpawnEntity(uint x, uint y, uint i, Vector2 position, float size)
        {
            return;
        }

        public static readonly BeachBiomeEntityGenerator Instance = new BeachBiomeEntityGenerator();
    }
}
