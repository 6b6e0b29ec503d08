/*
 * Picks the ground and structure for each desert tile from the noise layers in
 * WorldGeneratorContext.WorldGenerator, and sometimes proposes a point of interest. SetWorldTile
 * first marks rough ground as Rock and lets dry areas override that with DryGrass, Dirt or
 * MediumHeightRock. It then picks a Tumblweed or SmallRockStCave structure and writes the tile. A
 * random draw made per tile may call PoiCheck, which grows a square from the tile until a sample
 * is too rocky, too flat in structure4, or in another biome, and then registers that square with
 * the generator.
 */
using DorleZa.Shared.Helpers;
using ObteRa.Models;
using Microsoft.Xna.Framework;
using Shared.Models;
using System;
using RectangleF = DorleZa.Shared.Models.RectangleF;

namespace ObteRa.World.Generation.BiomeGenerators
{
    public sealed class DesertBiomeTileGenerator : IBiomeTileGenerator
    {
        private DesertBiomeTileGenerator()
        {
        }
        public const float CliffCutOff = 2f;

        /// <summary>
        /// i is the flat index of (x, y) in the noise arrays. The tile is written before the
        /// point-of-interest draw, so PoiCheck never changes the tile itself.
        /// </summary>
        public void SetWorldTile(uint x, uint y, uint i, WorldTile[,] tiles)
        {
            var WorldGenerator = WorldGeneratorContext.WorldGenerator;

            var groundTile = WorldTile.GroundType.Sand;
            var structureQuart = WorldGenerator.StructureValuesQuart[i];
            var structureHalf = WorldGenerator.StructureValuesHalf[i];
            var structure = WorldGenerator.StructureValues[i];
            var structure2 = WorldGenerator.StructureValues2[i];
            var structure4 = WorldGenerator.StructureValues4[i];
            var structureTile = WorldTile.StructureType.None;

            // This is the same blend as in DesertBiomeEntityGenerator; at |structure4| = 0.1 it
            // subtracts the full 1.
            var structureValue0 = Math.Abs(structure * 0.33f + structure2 * 0.66f - 0.4f * structure4) - MathHelper.Clamp(1 - Math.Abs(Math.Abs(structure4) - 0.1f) / 0.1f, 0f, 1f);

            var wetness = -(structureValue0 + structure4 - 0.75f);

            var groundQuart = WorldGenerator.GroundValuesQuart[i];
            var groundHalf = WorldGenerator.GroundValuesHalf[i];
            var ground = WorldGenerator.GroundValues[i];
            var ground2 = WorldGenerator.GroundValues2[i];
            var ground4 = WorldGenerator.GroundValues4[i];


            // Together, the eight sign combinations equal the test 8|ground4| + 4|ground2| +
            // 2|ground| + groundHalf + 0.5 groundQuart > 12.5. For example, with ground4 = 1,
            // ground2 = 0.5, ground = 0.5, groundHalf = 0.5 and groundQuart = 0, the sum is 11.5
            // and the tile stays Sand; raising ground4 to 1.2 gives 13.1, which makes it Rock.
            const float roughnessLimit = 12.5f;
            if (ground4 * 8 + ground2 * 4 + ground * 2 + groundHalf * 1 + groundQuart * 0.5f > roughnessLimit ||
                -ground4 * 8 + ground2 * 4 + ground * 2 + groundHalf * 1 + groundQuart * 0.5f > roughnessLimit ||
                -ground4 * 8 + -ground2 * 4 + ground * 2 + groundHalf * 1 + groundQuart * 0.5f > roughnessLimit ||
                ground4 * 8 + -ground2 * 4 + ground * 2 + groundHalf * 1 + groundQuart * 0.5f > roughnessLimit ||
                ground4 * 8 + ground2 * 4 + -ground * 2 + groundHalf * 1 + groundQuart * 0.5f > roughnessLimit ||
                -ground4 * 8 + ground2 * 4 + -ground * 2 + groundHalf * 1 + groundQuart * 0.5f > roughnessLimit ||
                -ground4 * 8 + -ground2 * 4 + -ground * 2 + groundHalf * 1 + groundQuart * 0.5f > roughnessLimit ||
                ground4 * 8 + -ground2 * 4 + -ground * 2 + groundHalf * 1 + groundQuart * 0.5f > roughnessLimit)
            {
                groundTile = WorldTile.GroundType.Rock;
            }

            // On the dry side, these checks run after the roughness test, so DryGrass, Dirt or
            // MediumHeightRock replace a Rock result as well as Sand.
            if (wetness < 0f)
            {
                var structureSmootherValue = structureQuart * 0.66f + structureHalf * 0.33f;

                // For example, structureQuart = 0.5, structureHalf = 0.5 and structureValue0 = 0.3
                // give 0.055 + 0.445 + 0.045 = 0.545, which makes the tile DryGrass.
                if (structureQuart * 0.11f + structureHalf * 0.89f + structureValue0 * 0.15f > 0.5f)
                {
                    groundTile = WorldTile.GroundType.DryGrass;
                }
                else if (structureSmootherValue > 0.33f)//Dirt
                {
                    groundTile = WorldTile.GroundType.Dirt;
                }
                else if (structureSmootherValue < -0.77f)
                {
                    groundTile = WorldTile.GroundType.MediumHeightRock;
                }
            }
            // The tumbleweed set here can still be replaced by the cave structure below.
            if (structureValue0 + structure4 + structure * 0.21f > 1.65f) structureTile = WorldTile.StructureType.Tumblweed;


            // Tiles with |structure4| under 0.06 never get a cave; PoiCheck uses the same bound as
            // a stop condition.
            if (Math.Abs(structure4) >= 0.06f)
            {
                if (wetness < -0.25f)
                {
                    if (structureValue0 > 0.65f)
                    {
                        structureTile = WorldTile.StructureType.SmallRockStCave;
                    }
                }
                else
                {


                    // On the wetter side, the cave cutoff comes from helpers with ends 0.65 and
                    // 0.75, fed wetness over -0.25 to 0.05. The very dry side above uses 0.65
                    // directly.
                    var bushLimit = CandideMathHelper.InterpolateBetween(CandideMathHelper.Smooth(CandideMathHelper.From0To1Between(wetness, -0.25f, 0.05f)), 0.65f, 0.75f);

                    if (structureValue0 > bushLimit)
                    {
                        structureTile = WorldTile.StructureType.SmallRockStCave;
                    }
                }

            }


            // A cave structure standing on Rock ground gets Sand under it instead.
            if (structureTile == WorldTile.StructureType.SmallRockStCave && groundTile == WorldTile.GroundType.Rock)
            {
                groundTile = WorldTile.GroundType.Sand;
            }




            tiles[x, y] = new WorldTile
            {
                Ground = groundTile,
                Structure = structureTile
            };

            // This draw has its own seed; only values below 16777215 trigger the scan, so most
            // tiles skip it.
            var poiRandom = TileRandom.RandomInt(x, y, 89478485);

            if (poiRandom < 16777215)
            {
                PoiCheck(i, x, y);
            }
        }

        /// <summary>
        /// Grows a square with its corner at (x, y) and uses the wetness at its center to name and
        /// flag it. It reads only the shared generator arrays and writes only through
        /// TryAddPointOfInterest.
        /// </summary>
        private void PoiCheck(uint i, uint x, uint y)
        {
            var WorldGenerator = WorldGeneratorContext.WorldGenerator;
            var width = (uint)WorldGenerator.Width;
            var height = (uint)WorldGenerator.Height;

            // 40 is both the largest side the square can have and the margin kept from the map
            // edges.
            var minimumSize = 40;

            // The loop reads up to x + 39 and y + 39, so tiles within 40 of the right or bottom
            // edge return before any array access.
            if (x >= width - minimumSize) return;
            if (y >= height - minimumSize) return;


            var biome = WorldGenerator.Biomes[i];

            var minX = x;
            var minY = y;
            var maxX = x;
            var maxY = y;
            var r = false;

            // j takes the odd values 1 to 39. Each step samples (x + j, y), (x + j, y + j) and (x,
            // y + j), and the first sample that fails sets the side to j.
            for (uint j = 1; j < minimumSize; j += 2)
            {
                var currentI = i + j;
                var structure = WorldGenerator.StructureValues[currentI];
                var structure2 = WorldGenerator.StructureValues2[currentI];
                var structure4 = WorldGenerator.StructureValues4[currentI];

                var structureValue0 = Math.Abs(structure * 0.33f + structure2 * 0.66f - 0.4f * structure4) - MathHelper.Clamp(1 - Math.Abs(Math.Abs(structure4) - 0.1f) / 0.1f, 0f, 1f);

                if (structureValue0 > 0.65f ||
                    Math.Abs(structure4) < 0.06f ||
                    WorldGenerator.Biomes[currentI] != biome)
                {
                    maxX = x + j;
                    maxY = y + j;
                    r = true;
                    break;
                }
                // Adding j * width moves j rows down, because the arrays hold Width entries per
                // row.
                var ii = j * width;
                currentI = i + j + ii;

                structure = WorldGenerator.StructureValues[currentI];
                structure2 = WorldGenerator.StructureValues2[currentI];
                structure4 = WorldGenerator.StructureValues4[currentI];

                structureValue0 = Math.Abs(structure * 0.33f + structure2 * 0.66f - 0.4f * structure4) - MathHelper.Clamp(1 - Math.Abs(Math.Abs(structure4) - 0.1f) / 0.1f, 0f, 1f);

                if (structureValue0 > 0.65f ||
                    Math.Abs(structure4) < 0.06f ||
                    WorldGenerator.Biomes[currentI] != biome)
                {
                    maxX = x + j;
                    maxY = y + j;
                    r = true;
                    break;
                }

                currentI = i + ii;
                structure = WorldGenerator.StructureValues[currentI];
                structure2 = WorldGenerator.StructureValues2[currentI];
                structure4 = WorldGenerator.StructureValues4[currentI];

                structureValue0 = Math.Abs(structure * 0.33f + structure2 * 0.66f - 0.4f * structure4) - MathHelper.Clamp(1 - Math.Abs(Math.Abs(structure4) - 0.1f) / 0.1f, 0f, 1f);

                if (structureValue0 > 0.65f ||
                    Math.Abs(structure4) < 0.06f ||
                    WorldGenerator.Biomes[currentI] != biome)
                {
                    maxX = x + j;
                    maxY = y + j;
                    r = true;
                    break;
                }

            }

            // If no sample failed in the loop, the side is the full 40.
            if (!r)
            {

                maxX = x + (uint)minimumSize;
                maxY = y + (uint)minimumSize;
            }

            // The rectangle is always square, with its corner at (x, y); its side is 1 when the
            // first sample at j = 1 fails.
            var rect = new RectangleF(minX, minY, maxX - minX, maxY - minY);



            // For a side of 5, integer halves give i + 2 * width + 2, which is tile (x + 2, y +
            // 2).
            var centerI = i + width * ((maxY - minY) / 2) + (maxX - minX) / 2;

            var structure0 = WorldGenerator.StructureValues[centerI];
            var structure1 = WorldGenerator.StructureValues2[centerI];
            var structure3 = WorldGenerator.StructureValues4[centerI];



            var structureValue = Math.Abs(structure0 * 0.33f + structure1 * 0.66f - 0.4f * structure3) - MathHelper.Clamp(1 - Math.Abs(Math.Abs(structure3) - 0.1f) / 0.1f, 0f, 1f);
            var wetness = -(structureValue + structure3 - 0.75f);

            // Clearing is always set, and the wetness at the center adds DryOnly with "desert-dry"
            // or WetOnly with "desert-wet".
            var locationType = PoiLocationType.Clearing;
            string name;
            if (wetness < 0)
            {
                locationType = locationType | PoiLocationType.DryOnly;
                name = "desert-dry";
            }
            else
            {
                locationType = locationType | PoiLocationType.WetOnly;
                name = "desert-wet";
            }


            WorldGenerator.TryAddPointOfInterest(name, rect, "biome:desert", locationType, false);
        }

        /// <summary>
        /// This is the single shared generator; the private constructor prevents any other object
        /// from being created.
        /// </summary>
        public static readonly DesertBiomeTileGenerator Instance = new DesertBiomeTileGenerator();
    }
}
