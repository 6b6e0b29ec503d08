/*
 * Chooses the entities that sit on desert tiles from noise layers in the shared
 * WorldGeneratorContext.WorldGenerator and from random draws made per tile. SpawnEntity recomputes
 * the same structureValue0 and wetness formulas as DesertBiomeTileGenerator and splits into a wet
 * branch and a dry branch. In each branch it walks chains of thresholds on one draw r, trying
 * tiles of size 1.5 or more first, then size 1 or more, then any size. The first band that matches
 * adds its entity through EntityGenerationHelper and returns, so a tile gets at most one entity,
 * or a tree plus a vulture. A tile that no band took may still get an iron vein from a separate
 * draw at the end.
 */
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Models;
using System;
using static Shared.EntityIds;

namespace ObteRa.World.Generation.BiomeGenerators
{
    public class DesertBiomeEntityGenerator : IBiomeEntityGenerator
    {
        private DesertBiomeEntityGenerator()
        {
        }

        /// <summary>
        /// Fixed ids for the desert-specific entities placed here; shared ids such as TinVeinGuid
        /// come from the static import of Shared.EntityIds.
        /// </summary>
        public static readonly Guid SpikyBush = Guid.Parse("0effa877-2739-448b-81d9-7d023ba0fd21");
        public static readonly Guid RoundDesertBush = Guid.Parse("5dc2f480-11fc-4df9-a722-74caddf4908d");

        public static readonly Guid PalmTree = Guid.Parse("d748e7a5-fbcd-4bbe-ad37-6f5fefd0004c");
        public static readonly Guid OldDesertTree = Guid.Parse("e46b4f28-6201-4053-aa33-4ea5720fd037");
        public static readonly Guid SmallDesertRock = Guid.Parse("36aa939b-42a9-4454-bc78-e6cd916c6638");
        public static readonly Guid AloePlant = Guid.Parse("d75da870-355a-4ed9-aaf4-a931046aea76");
        public static readonly Guid DeadDesertBush = Guid.Parse("b98d429a-2557-490c-b7c6-27101346faae");
        public static readonly Guid PurpleFlowerBush = Guid.Parse("0a25991e-fec9-408d-a5bf-c41e9c68e4d7");
        public static readonly Guid SmallBrownBush = Guid.Parse("765deb2c-9535-4d5a-a785-01b9ae5b6800");
        public static readonly Guid DesertWell = Guid.Parse("9d7faada-a25e-4873-ae51-2b5f7e4c9b28");

        /// <summary>
        /// The six rock variants picked by rockType below; variant 6 is also the default arm of
        /// every switch, so a remainder of 0 selects it.
        /// </summary>
        public static readonly Guid IndestructibleRock1 = Guid.Parse("cb70e9fd-5936-4169-aed3-1cf7e91ebdcc");
        public static readonly Guid IndestructibleRock2 = Guid.Parse("fd47c2a9-81b6-4a8c-913f-adcf0f21a56d");
        public static readonly Guid IndestructibleRock3 = Guid.Parse("e8ea77ec-3808-4cb3-9d0c-655bfe32f600");
        public static readonly Guid IndestructibleRock4 = Guid.Parse("ff520291-1025-40bb-a763-775ef2e1301e");
        public static readonly Guid IndestructibleRock5 = Guid.Parse("6822b7b6-32d0-4095-aced-97e7829bbf1b");
        public static readonly Guid IndestructibleRock6 = Guid.Parse("e47a73f5-63ab-4a60-bf2b-7ce3d6f99279");

        /// <summary>
        /// i indexes the same tile in the generator's flat noise arrays as (x, y) does in the
        /// world. size gates the larger entities through the 1 and 1.5 checks, and position is
        /// passed unchanged to the helper.
        /// </summary>
        public void SpawnEntity(uint x, uint y, uint i, Vector2 position, float size)
        {
            var WorldGenerator = WorldGeneratorContext.WorldGenerator;
            var structureQuart = WorldGenerator.StructureValuesQuart[i];
            var structureHalf = WorldGenerator.StructureValuesHalf[i];
            var structure = WorldGenerator.StructureValues[i];
            var structure2 = WorldGenerator.StructureValues2[i];
            var structure4 = WorldGenerator.StructureValues4[i];
            var resourceValues = WorldGenerator.ResourceValues[i];

            // Tiles whose |structure4| is too close to zero get nothing, and the margin grows with
            // size. With structure4 = 0.1, a size 0.5 tile passes (0.1 - 0.015 = 0.085), but a
            // size 1 tile is skipped (0.07 < 0.08).
            if (Math.Abs(structure4) - size * 0.03f < 0.08f) return;

            // The first term is the absolute value of a blend of the three layers. From it the
            // code subtracts a peak that is 1 at |structure4| = 0.1 and falls to 0 at 0 and 0.2;
            // for example, structure4 = 0.15 subtracts 1 - 0.05 / 0.1 = 0.5. The copies in
            // DesertBiomeTileGenerator use the same formula, so entities follow the ground chosen
            // there only while all the copies match.
            var structureValue0 = Math.Abs(structure * 0.33f + structure2 * 0.66f - 0.4f * structure4) - MathHelper.Clamp(1 - Math.Abs(Math.Abs(structure4) - 0.1f) / 0.1f, 0f, 1f);

            // wetness equals 0.75 - structureValue0 - structure4. For example, 0.3 and 0.2 give
            // 0.25, which takes the wet branch, while 0.6 and 0.3 give -0.15, which takes the dry
            // branch.
            var wetness = -(structureValue0 + structure4 - 0.75f);

            // This single draw r drives every chain below. Each chain compares r against rising
            // thresholds, so a band only gets the values that earlier bands in the same chain left
            // over.
            var r = TileRandom.RandomInt(x, y, 1939659931);

            if (wetness > 0)
            {
                // Large wet tiles get a well, nothing, or a rock. Any r below 4294967296 is taken
                // by one of these three bands, so such values never reach the smaller lists.
                if (size >= 1.5)
                {
                    //WET
                    if (r < 38654703)
                    {
                        EntityGenerationHelper.AddEntityBig(DesertWell, position, 3, 3);
                        return;
                    }
                    else if (r < 1417339176)
                    {
                        return;
                    }
                    else if (r < 4294967296)
                    {
                        // The remainder 0 to 5 selects the variant, and 0 falls to the default
                        // arm, IndestructibleRock6.
                        var rockType = TileRandom.RandomInt(x, y, 7531) % 6;


                        Guid entityRock = rockType switch
                        {
                            1 => IndestructibleRock1,
                            2 => IndestructibleRock2,
                            3 => IndestructibleRock3,
                            4 => IndestructibleRock4,
                            5 => IndestructibleRock5,
                            _ => IndestructibleRock6,
                        };

                        // This call uses the same arguments as the rockType draw. When variant 6
                        // is chosen and this value is below the threshold, the tile stays empty,
                        // so only part of the variant-6 picks are placed.
                        if(entityRock == IndestructibleRock6 && TileRandom.RandomInt(x, y, 7531) < 2791728680)
                        {
                            return;
                        }


                        EntityGenerationHelper.AddEntity(entityRock, position);
                        return;
                    }
                }
                // This block is reached by tiles from size 1 up to 1.5, and by any large tile the
                // block above left over. The bands are spiky bush, old tree, small rock and then
                // tin.
                if (size >= 1f)
                {
                 
                    if (r < 300647704)
                    {
                        EntityGenerationHelper.AddEntity(SpikyBush, position);
                        return;
                    }
                    else if (r < 386547048)
                    {
                        EntityGenerationHelper.AddEntity(OldDesertTree, position);

                        // A second draw with its own seed decides whether a Vulture is added at
                        // the tree with the given Vector3 offset; the tree is placed either way.
                        if (TileRandom.RandomInt(x, y, 75312) < 1073741800)
                        {
                            EntityGenerationHelper.AddEntity(EntityIds.Vulture, position, WorldTile.StructureType.None, null, new Vector3(0, -80, 60));
                        }
                        return;
                    }
                    else if (r < 601295408)
                    {
                        EntityGenerationHelper.AddEntity(SmallDesertRock, position);
                        return;
                    }
                    else if (r < resourceValues.Y * 75 * (uint.MaxValue / 100f))
                    {
                        EntityGenerationHelper.AddEntity(TinVeinGuid, position);
                        return;
                    }
                }
                // This chain applies at any size. If r lies above all three thresholds, the wet
                // tile falls through to the iron check at the end.
                if (r < 85899344)
                {
                    EntityGenerationHelper.AddEntity(DeadDesertBush, position);
                    return;
                }
                else if (r < 171798688)
                {
                    EntityGenerationHelper.AddEntity(SmallBrownBush, position);
                    return;
                }
                else if (r < 184683581)
                {
                    EntityGenerationHelper.AddEntity(SmallDesertRock, position);
                    return;
                }
            }
            else
            {
                // These are two smoothed blends for the dry side. The second leans on
                // structureHalf and adds part of structureValue0, and it gates the apricot, bush,
                // palm and plant bands below.
                var structureSmootherValue = structureQuart * 0.66f + structureHalf * 0.33f;

                var structureSmootherValueWet = structureQuart * 0.11f + structureHalf * 0.89f + structureValue0 * 0.15f;

                // For example, a smoother value of -0.7 with a wet blend of 0.3 counts as cliffs.
                // Cliffs block trees, bushes and most plants, and they enable the extra
                // SmallDesertRock bands.
                var areCliffs = structureSmootherValue < -0.65f && structureSmootherValueWet < 0.42f;

                if (size >= 1.5)
                {
                    //DRY
                    if (structureValue0 < 0.59f)
                    {
                        // Apricot trees also set the tile structure through the helper and take a
                        // 2 by 2 area. On cliffs, r = 1000000000 skips both the apricot and palm
                        // bands and lands in the rock band.
                        if (!areCliffs && r < 515396064 && structureSmootherValueWet > 0.45f)
                        {
                            EntityGenerationHelper.AddEntityAndSetStructureBig(ApricotTreeEntityGuid, position, WorldTile.StructureType.ApricotTree, 2, 2);
                            return;
                        }
                        else if (!areCliffs && r < 2748779008)
                        {
                            EntityGenerationHelper.AddEntityBig(PalmTree, position, 2, 2);
                            return;
                        }
                        else if (r < 3865470480)
                        {
                            var rockType = TileRandom.RandomInt(x, y, 7531) % 6;


                            Guid entityRock = rockType switch
                            {
                                1 => IndestructibleRock1,
                                2 => IndestructibleRock2,
                                3 => IndestructibleRock3,
                                4 => IndestructibleRock4,
                                5 => IndestructibleRock5,
                                _ => IndestructibleRock6,
                            };

                            if (entityRock == IndestructibleRock6 && TileRandom.RandomInt(x, y, 7531) < 2791728680)
                            {
                                return;
                            }

                            EntityGenerationHelper.AddEntity(entityRock, position);
                            return;
                        }
                    }
                }

                if (size >= 1f)
                {
                    // Each threshold is the helpers' result times uint.MaxValue / 100f, so a
                    // result of 66 means r must fall below 66 percent of the range. The palm band
                    // is fed the same input from 0.2 with ends 3 and 88; because it is checked
                    // second, palms only get r above the bush threshold.
                    if (!areCliffs && r < CandideMathHelper.InterpolateBetween(CandideMathHelper.Smooth(CandideMathHelper.From0To1Between(structureSmootherValueWet, 0.4f, 0.75f)), 1, 66) * (uint.MaxValue / 100f))
                    {
                        EntityGenerationHelper.AddEntity(RoundDesertBush, position);
                        return;
                    }
                    else if (!areCliffs && r < CandideMathHelper.InterpolateBetween(CandideMathHelper.Smooth(CandideMathHelper.From0To1Between(structureSmootherValueWet, 0.2f, 0.75f)), 3, 88) * (uint.MaxValue / 100f))
                    {
                        EntityGenerationHelper.AddEntity(PalmTree, position);
                        return;
                    }

                    else if (r < 1073741800)
                    {
                        var rockType = TileRandom.RandomInt(x, y, 7531) % 6;


                        Guid entityRock = rockType switch
                        {
                            1 => IndestructibleRock1,
                            2 => IndestructibleRock2,
                            3 => IndestructibleRock3,
                            4 => IndestructibleRock4,
                            5 => IndestructibleRock5,
                            _ => IndestructibleRock6,
                        };

                        EntityGenerationHelper.AddEntity(entityRock, position);
                        return;
                    }
                    else if (r < 1331439832)
                    {
                        EntityGenerationHelper.AddEntity(SpikyBush, position);
                        return;
                    }
                    
                    else if (r < resourceValues.X * 130 * (uint.MaxValue / 100f))
                    {
                        EntityGenerationHelper.AddEntity(CopperVeinGuid, position);

                        return;
                    }
                    else if (areCliffs && r < 2877628024)
                    {
                        EntityGenerationHelper.AddEntity(SmallDesertRock, position);
                        return;
                    }
                }

                // Above 0.45 the wet blend allows aloe, flowers, crops given by string id through
                // AddCrop, and dead bushes. Below it, a sparser list applies, and none of its
                // bands fire on cliffs.
                if (structureSmootherValueWet > 0.45f)
                {
                    if (r < 73014439)
                    {
                        EntityGenerationHelper.AddEntity(AloePlant, position);
                        return;
                    }
                    else if (r < 330712459)
                    {
                        EntityGenerationHelper.AddEntity(PurpleFlowerBush, position);
                        return;
                    }
                    else if (r < 438086634)
                    {
                        EntityGenerationHelper.AddCrop("crop:flax", position);
                        return;
                    }
                    else if (r < 476741337)
                    {
                        EntityGenerationHelper.AddCrop("crop:coriander", position);
                        return;
                    }
                    else if (r < 631360149)
                    {
                        EntityGenerationHelper.AddEntity(DeadDesertBush, position);
                        return;
                    }
                }
                else
                {
                    if (!areCliffs && r < 21474835)
                    {
                        EntityGenerationHelper.AddEntity(AloePlant, position);
                        return;
                    }
                    else if (!areCliffs && r < 64424505)
                    {
                        EntityGenerationHelper.AddEntity(SpikyBush, position);
                        return;
                    }
                    else if (!areCliffs && r < 214748360)
                    {
                        EntityGenerationHelper.AddEntity(DeadDesertBush, position);
                        return;
                    }
                }

                // Brown bushes only appear on lower, non-cliff ground where the wet blend is at or
                // below 0.45.
                if (structureSmootherValue < 0.26f && structureSmootherValueWet < 0.45f && !areCliffs)
                {
                    if (r < 730144424)
                    {
                        EntityGenerationHelper.AddEntity(SmallBrownBush, position);
                        return;
                    }
                }

                // The stone threshold is the helpers' result, with ends 0 and 17, read as a
                // percent of the range and driven by structureValue0 over 0.4 to 0.65.
                if (r < CandideMathHelper.InterpolateBetween(CandideMathHelper.Smooth(CandideMathHelper.From0To1Between(structureValue0, 0.4f, 0.65f)), 0, 17) * (uint.MaxValue / 100f))
                {
                    EntityGenerationHelper.AddEntity(StoneResourceEntityGuid, position);
                    return;

                }
                else if (areCliffs && r < 768799093)
                {
                    EntityGenerationHelper.AddEntity(SmallDesertRock, position);
                    return;
                }
            }
            // Any tile, wet or dry, that no band returned from reaches this check. It uses a
            // separate draw with seed 81; with resourceValues.Z = 1 the cutoff is 6 percent of
            // uint.MaxValue.
            if (size >= 1f && TileRandom.RandomInt(x, y, 81) <= 6 * resourceValues.Z * (uint.MaxValue / 100f))
            {
                EntityGenerationHelper.AddEntity(IronVeinGuid, position);
            }
        }

        public static readonly DesertBiomeEntityGenerator Instance = new DesertBiomeEntityGenerator();
    }
}
