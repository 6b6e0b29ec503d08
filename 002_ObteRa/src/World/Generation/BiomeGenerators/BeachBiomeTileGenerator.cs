/*
 * Fills beach tiles for the world generator. SetWorldTile reads the shared
 * WorldGeneratorContext.WorldGenerator and writes a new WorldTile at (x, y) with Sand ground and
 * no structure, so every beach tile gets the same ground and structure wherever it lies. Because
 * the constructor is private, the static Instance is the only object there is.
 */
using DorleZa.Shared.Helpers;
using Shared.Models;

namespace ObteRa.World.Generation.BiomeGenerators
{
    public sealed class BeachBiomeTileGenerator : IBiomeTileGenerator
    {
        private BeachBiomeTileGenerator()
        {
        }

        public void SetWorldTile(uint x, uint y, uint i, WorldTile[,] tiles)
        {

            var WorldGenerator = WorldGeneratorContext.WorldGenerator;

            var groundValue = WorldGenerator.GroundValues[i];
            WorldTile.GroundType groundTile = WorldTile.GroundType.Sand;
            var structureValue = WorldGenerator.StructureValues[i];
            WorldTile.StructureType structureTile = WorldTile.StructureType.None;

            tiles[x, y] = new WorldTile
            {
                Ground = groundTile,
                Structure = structureTile
            };
        }

        public static readonly BeachBiomeTileGenerator Instance = new BeachBiomeTileGenerator();
    }
}
