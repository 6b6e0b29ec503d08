/*
 * Chooses at most one entity to place on a volcanic-biome tile, through a single shared instance
 * whose only public method is SpawnEntity. The tile's size selects a cascade of tiers (2, 1.5, 1,
 * a bone-pile roll that ignores size, then 0.5), tried from largest to smallest. Within each tier
 * the ground type picks a branch of cumulative thresholds compared against per-tile rolls from
 * TileRandom, keyed by x, y and a seed number. A branch that places something, or deliberately
 * places nothing, returns; a branch whose roll misses lets control fall through to the next check
 * or a smaller tier. Noise values come from the generator in WorldGeneratorContext through index
 * i, and GetVolcanoDepth turns distance from the volcano centre into the gate for iron veins.
 */
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Models;

namespace ObteRa.World.Generation.BiomeGenerators;

public class VolcanicBiomeEntityGenerator : IBiomeEntityGenerator
{
    /// <summary>
    /// Single shared instance; the private constructor keeps other code from creating more.
    /// </summary>
    public static readonly VolcanicBiomeEntityGenerator Instance = new VolcanicBiomeEntityGenerator();

    /// <summary>
    /// Entity type identifiers handed to EntityGenerationHelper; each placing branch of SpawnEntity
    /// passes one of these by id.
    /// </summary>
    public static readonly Guid BasaltRock1 = Guid.Parse("5281bb61-3c37-49b4-a955-c3e64d64a94f");
    public static readonly Guid BasaltRock2 = Guid.Parse("1da31e1b-c818-447f-b0fd-d39babcd76e8");
    public static readonly Guid BasaltRock3 = Guid.Parse("42b1d6c9-aa07-4850-b3d2-3f80addd7147");
    public static readonly Guid BasaltRock4 = Guid.Parse("447008f9-107c-4b0d-bf39-5684a4384f24");
    public static readonly Guid BasaltRock5 = Guid.Parse("291107d0-6427-42a2-ab43-d5ef482fb766");
    public static readonly Guid BasaltRock6 = Guid.Parse("03ac8117-1bfa-4aa2-87aa-f6d6945068d3");
    public static readonly Guid BasaltRockLava = Guid.Parse("345e6013-4b3d-4ed8-b502-6a9476746c3c");

    public static readonly Guid RockVolcanic = Guid.Parse("659c01bc-e8ff-496d-b714-f71005a7b1e6");

    public static readonly Guid VolcanicVent = Guid.Parse("ddefcd23-2026-4de2-be7b-4a238cde79ad");

    public static readonly Guid TreeAshen = Guid.Parse("32b812b8-3d33-43b2-857d-8cf24f2ef6f3");
    public static readonly Guid TreeAshenStump = Guid.Parse("0e915b2e-28fb-4410-afe4-33674c9827d1");
    public static readonly Guid Geode = Guid.Parse("b6b82604-cd1f-44a1-bd6c-9e281cabe48a");
    public static readonly Guid SulfurVent = Guid.Parse("d8630476-de2a-4c11-a070-c20223d11ad3");
    /// <summary>
    /// Crops are placed by string key through AddCrop, so this one identifier is a string rather
    /// than a Guid.
    /// </summary>
    public static readonly string EmberOrchidCrop = "crop:ember_orchid";
    public static readonly Guid CraterImpact = Guid.Parse("b87acd08-b959-4b06-92b0-79b72bbe9ade");
    public static readonly Guid CorpseAshen = Guid.Parse("7364694b-1b8f-47c3-9544-85206794339b");
    public static readonly Guid BushSulfur = Guid.Parse("5c33fd40-0fbe-4cca-9191-104296e702ae");
    public static readonly Guid ShrubSulfur = Guid.Parse("e99092bb-4fd4-473a-8ac9-a288f2520890");
    public static readonly Guid FruitExplosiveSpawner = Guid.Parse("76949826-9e4f-4361-8e08-9fedaf918816");
    public static readonly Guid BushAshen = Guid.Parse("22c6e3ca-99cb-47be-a9e1-b487d0f72ef7");
    public static readonly Guid TreeAshenTall = Guid.Parse("f6a7d1ad-e844-4d6a-a021-ec3a247cfc4b");
    public static readonly Guid VolcanicVentLarge = Guid.Parse("8abc050e-4172-4793-b1ef-5f61a70f0a6a");
    public static readonly Guid RockMagmaSharp1 = Guid.Parse("5fa0f54c-2476-4a4b-acae-c22e3c82109a");
    public static readonly Guid RockMagmaSharp2 = Guid.Parse("213c77c3-d55b-4904-8dfe-cdae612628fb");
    public static readonly Guid RockMagmaSharp3 = Guid.Parse("9864b2a6-d68c-45f5-943c-f2892f3dce54");
    public static readonly Guid RockMagmaSharp4 = Guid.Parse("b590966c-e985-45dd-a8aa-2da03131210b");
    public static readonly Guid RockMagmaSharp5 = Guid.Parse("a24d22bb-2a25-4796-bb6d-3d78fe2e38a2");
    public static readonly Guid RockMagmaSharp1Left = Guid.Parse("3a7d536e-037c-4f24-8341-d5d2e57889b0");
    public static readonly Guid RockMagmaSharp2Left = Guid.Parse("602a8169-e027-40db-90aa-77b639b4ec0d");
    public static readonly Guid RockMagmaSharp3Left = Guid.Parse("b1263102-d580-4534-9ae7-49248888f34c");
    public static readonly Guid RockMagmaSharp4Left = Guid.Parse("278917cc-5870-415f-821f-c17ff0854657");
    public static readonly Guid RockMagmaSharp5Left = Guid.Parse("cb40c483-88c2-4654-a7d9-5cbedab6a6b4");
    public static readonly Guid FissureLava = Guid.Parse("ce988049-33c2-4739-9478-09ffe074872a");
    public static readonly Guid BonePile = Guid.Parse("0e943a57-0312-4bed-a2bc-261c5de2ee3d");
    public static readonly Guid SulfurVentLarge = Guid.Parse("e3c3aa22-1ab4-4d99-a07f-6ec7d7a0c2da");
    public static readonly Guid VolcanicRockLarge2 = Guid.Parse("bb873374-b5c7-4548-a931-159ad78237fe");
    public static readonly Guid VolcanicRockLarge3 = Guid.Parse("30e7a4c7-c74c-487a-8b22-7c11e13defe6");

    private VolcanicBiomeEntityGenerator()
    {
    }

    /// <summary>
    /// x and y index ServerGameState.WorldTiles and key every TileRandom roll; i indexes the
    /// generator's per-tile arrays, so it must refer to the same tile. A size of 2 can pass through
    /// every tier, while a size below 0.5 only reaches the bone-pile roll.
    /// </summary>
    public void SpawnEntity(uint x, uint y, uint i, Vector2 position, float size)
    {
        var worldGenerator = WorldGeneratorContext.WorldGenerator;
        var tile = ServerGameState.WorldTiles[(int)x, (int)y];
        var ground = tile.Ground;
        // Unseeded roll reused by the Glassy and fallback branches and by the later Basalt tiers,
        // so their outcomes for one tile are tied together. Every roll is a uint compared with
        // cumulative thresholds, each a share of the 2^32 range: 858993440 is 0.2 of it,
        // 2576980320 is 0.6.
        var randomInt = TileRandom.RandomInt(x, y);

        // ── Large tile (size >= 2) ─────────────────────────────────────────────────
        if (size >= 2f)
        {
            // Volcanic tile: vent 4×4
            if (ground == WorldTile.GroundType.Volcanic)
            {
                // The threshold sits 96 below 2^32, so nearly every large Volcanic tile gets a
                // vent; either way the branch returns, so large Volcanic tiles never reach the
                // smaller tiers.
                var r = TileRandom.RandomInt(x, y, 15672311);
                if (r < 4294967200u)
                    EntityGenerationHelper.AddEntityBig(VolcanicVentLarge, position, 4, 4, WorldTile.GroundType.Volcanic);
                return;
            }

            // Sulfur tile: sulfur vent → large volcanic rock
            if (ground == WorldTile.GroundType.Sulfur)
            {
                var r = TileRandom.RandomInt(x, y, 15672311);
                // Bands: below 0.6 of the range a sulfur vent, 0.6 to 0.7 a large rock, above 0.7
                // nothing; every case returns.
                if (r < 2576980320u)
                    EntityGenerationHelper.AddEntityBig(SulfurVentLarge, position, 3, 3);
                else if (r < 3006477040u)
                    EntityGenerationHelper.AddEntityBig(VolcanicRockLarge2, position, 3, 3);
                return;
            }

            // Lava tile: volcanic rock large
            if (ground == WorldTile.GroundType.Lava)
            {
                // Only 0.1 of large Lava tiles get a rock here; the other 0.9 fall through to the
                // 1.5 tier, where Lava has its own fissure and rock bands.
                if (TileRandom.RandomInt(x, y, 15672311) < 429496720u)
                {
                    EntityGenerationHelper.AddEntityBig(VolcanicRockLarge2, position, 3, 3);
                    return;
                }
            }

            // Ash tile: volcanic rock large
            if (ground == WorldTile.GroundType.Ash)
            {
                // 0.35 of large Ash tiles get a rock; the rest fall into the 1.5 tier's Ash
                // branch, which always returns.
                if (TileRandom.RandomInt(x, y, 15672311) < 1503238520u)
                {
                    EntityGenerationHelper.AddEntityBig(VolcanicRockLarge2, position, 3, 3);
                    return;
                }
            }
        }

        // ── Slightly larger tile (size >= 1.5) ────────────────────────────────────
        if (size >= 1.5f)
        {
            // Ash tile: tree or bush or volcanic rock large
            if (ground == WorldTile.GroundType.Ash)
            {
                // Bands: stump below 0.2, ashen tree to 0.4, tall tree to 0.55, sulfur bush to
                // 0.75, 2×2 rock to 0.9, nothing above. The seed differs from the size-2 roll, so
                // a tile that missed the rock there is judged on another value here.
                var r = TileRandom.RandomInt(x, y, 5672311);
                if (r < 858993440u)
                    EntityGenerationHelper.AddEntity(TreeAshenStump, position);
                else if (r < 1717986880u)
                    EntityGenerationHelper.AddEntity(TreeAshen, position);
                else if (r < 2362231960u)
                    EntityGenerationHelper.AddEntity(TreeAshenTall, position);
                else if (r < 3221225400u)
                    EntityGenerationHelper.AddEntity(BushSulfur, position);
                else if (r < 3865470480u)
                    EntityGenerationHelper.AddEntityBig(VolcanicRockLarge3, position, 2, 2);
                return;
            }

            // Basalt: nothing
            if (ground == WorldTile.GroundType.Basalt)
                return;

            // Glassy tile: vent 3×3
            if (ground == WorldTile.GroundType.Glassy)
            {
                // Uses the shared randomInt: below 0.65 of the range a 3×3 vent, otherwise
                // nothing, and Glassy tiles stop here either way.
                if (randomInt < 2791728680u)
                    EntityGenerationHelper.AddEntityBig(VolcanicVent, position, 3, 3, WorldTile.GroundType.Glassy);
                return;
            }

            // Volcanic: nothing
            if (ground == WorldTile.GroundType.Volcanic)
                return;

            // Lava tile: lava fissure 2×2 → volcanic rock large
            if (ground == WorldTile.GroundType.Lava)
            {
                // Below 0.6 a lava fissure, 0.6 to 0.7 a 2×2 rock; from 0.7 up nothing returns, so
                // the tile continues into the fallback below.
                var r = TileRandom.RandomInt(x, y, 5672311);
                if (r < 2576980320u)
                {
                    EntityGenerationHelper.AddEntityBig(FissureLava, position, 2, 2, WorldTile.GroundType.Lava);
                    return;
                }
                if (r < 3006477040u)
                {
                    EntityGenerationHelper.AddEntityBig(VolcanicRockLarge3, position, 2, 2);
                    return;
                }
            }

            // Fallback: random rock/vent
            {
                // Reached by Lava tiles that missed above and by any ground type not matched in
                // this tier, for example Sulfur when size is under 2.
                var r = randomInt;
                // Bands on randomInt: lava basalt rock below 0.08, basalt rocks to 0.6, sulfur
                // vent to 0.9, 2×2 rock to 0.95; at 0.95 or above nothing returns and the size-1
                // tier runs next.
                if (r < 343597376u)
                {
                    EntityGenerationHelper.AddEntityBig(BasaltRockLava, position, 3, 3);
                    return;
                }
                if (r < 2576980320u)
                {
                    // A second roll splits the basalt band: BasaltRock5 below 0.4, BasaltRock6 to
                    // 0.8, nothing above, and the branch returns in all three cases.
                    var r2 = TileRandom.RandomInt(x, y, 1999);
                    if (r2 < 1717986880u)
                        EntityGenerationHelper.AddEntityBig(BasaltRock5, position, 3, 3);
                    else if (r2 < 3435973760u)
                        EntityGenerationHelper.AddEntityBig(BasaltRock6, position, 3, 3);
                    return;
                }
                if (r < 3865470480u)
                {
                    EntityGenerationHelper.AddEntityBig(SulfurVent, position, 3, 3);
                    return;
                }
                if (r < 4080218840u)
                {
                    EntityGenerationHelper.AddEntityBig(VolcanicRockLarge3, position, 2, 2);
                    return;
                }
            }
        }

        // ── Standard tile (size >= 1) ──────────────────────────────────────────────
        if (size >= 1f)
        {
            // Glassy: nothing
            if (ground == WorldTile.GroundType.Glassy)
                return;

            // Iron veins, denser near the volcano
            var resources    = worldGenerator.ResourceValues[(int)i];
            // One roll shared by four cumulative iron tiers: 0.75 × resources.X and 0.80 ×
            // resources.Y of the range (42949672 is one hundredth of 2^32), then fixed thresholds
            // of about 0.0007 and 0.0018. For example, resources.X of 0.5 gives a threshold near
            // 0.375 of the range. Each tier also repeats the same depth test with seed 12789341
            // against GetVolcanoDepth(...).CubeOut().
            var resourceRoll = TileRandom.RandomInt(x, y, 81);
            if (resourceRoll <= 75f * resources.X * 42949672f && TileRandom.RandomFloat(x, y, 12789341) < GetVolcanoDepth(x, y, i).CubeOut())
            {
                EntityGenerationHelper.AddEntityBig(EntityIds.IronVeinGuid, position, 2, 2);
                return;
            }
            if (resourceRoll <= 80f * resources.Y * 42949672f && TileRandom.RandomFloat(x, y, 12789341) < GetVolcanoDepth(x, y, i).CubeOut())
            {
                EntityGenerationHelper.AddEntityBig(EntityIds.IronVeinGuid, position, 2, 2);
                return;
            }
            // The fixed thresholds keep a small vein chance even when both resource values are 0,
            // still subject to the depth test.
            if (resourceRoll <= 3006476u && TileRandom.RandomFloat(x, y, 12789341) < GetVolcanoDepth(x, y, i).CubeOut())
            {
                EntityGenerationHelper.AddEntityBig(EntityIds.IronVeinGuid, position, 2, 2);
                return;
            }
            if (resourceRoll <= 7730940u && TileRandom.RandomFloat(x, y, 12789341) < GetVolcanoDepth(x, y, i).CubeOut())
            {
                EntityGenerationHelper.AddEntityBig(EntityIds.IronVeinGuid, position, 2, 2);
                return;
            }

            // Ash tile: trees, bushes, rocks, pots
            if (ground == WorldTile.GroundType.Ash)
            {
                var r = TileRandom.RandomInt(x, y, 5672311);

                // Low ground favours tall ashen trees
                var ventValue = worldGenerator.GroundValues2[(int)i];
                // Where GroundValues2 is below -0.9, a second roll under about 0.785 of the range
                // places a tall ashen tree ahead of the normal bands.
                if (ventValue < -0.9f && TileRandom.RandomInt(x, y, 963121) < 3371549095u)
                {
                    EntityGenerationHelper.AddEntity(TreeAshenTall, position);
                    return;
                }

                // The first four bands match the 1.5 tier, then a volcanic rock to 0.79 and an ash
                // pot to 0.83; above that nothing, and the branch returns regardless.
                if (r < 858993440u)
                    EntityGenerationHelper.AddEntity(TreeAshenStump, position);
                else if (r < 1717986880u)
                    EntityGenerationHelper.AddEntity(TreeAshen, position);
                else if (r < 2362231960u)
                    EntityGenerationHelper.AddEntity(TreeAshenTall, position);
                else if (r < 3221225400u)
                    EntityGenerationHelper.AddEntity(BushSulfur, position);
                else if (r < 3393024088u)
                    EntityGenerationHelper.AddEntity(RockVolcanic, position);
                else if (r < 3564822776u) // ~83%
                    EntityGenerationHelper.AddEntity(EntityIds.PotAsh, position);
                return;
            }

            // Basalt tile: dead trees + rocks
            if (ground == WorldTile.GroundType.Basalt)
            {
                // The first four bands use this seeded roll r; the rock and pot tiers compare the
                // shared randomInt instead. They are therefore only considered when r is 0.6 or
                // more, and then test thresholds of 0.65, 0.89 and 0.93 against a different value.
                var r = TileRandom.RandomInt(x, y, 873456789);
                if (r < 858993440u)
                    EntityGenerationHelper.AddEntity(TreeAshenStump, position);
                else if (r < 1717986880u)
                    EntityGenerationHelper.AddEntity(TreeAshen, position);
                else if (r < 2233382944u)
                    EntityGenerationHelper.AddEntity(TreeAshenTall, position);
                else if (r < 2576980320u)
                    EntityGenerationHelper.AddEntity(CorpseAshen, position);
                else if (randomInt < 2791728680u)  // ~65%
                    EntityGenerationHelper.AddEntity(RockVolcanic, position);
                else if (randomInt < 3822520808u)  // ~89%
                    EntityGenerationHelper.AddEntity(BasaltRock1, position);
                else if (randomInt < 3994319496u)  // ~93%
                    EntityGenerationHelper.AddEntity(EntityIds.PotAsh, position);
                return;
            }

            // Volcanic tile: geode or magma sharp rocks
            if (ground == WorldTile.GroundType.Volcanic)
            {
                // A weighted blend of three generator arrays scales the magma rock thresholds.
                // With all three at 0, factor is 1 (bands 0.12, 0.19, 0.24 of the range); with all
                // at 0.5 it is 1.5, giving 0.18, 0.285 and 0.36. If the blend reaches -1, factor
                // is 0 and only the geode band remains.
                var humidity = worldGenerator.GroundValues[(int)i];
                var heat     = worldGenerator.GroundValues2[(int)i];
                var height   = worldGenerator.GroundValues4[(int)i];
                var factor   = (humidity + heat * 2f + height * 4f) / 7f + 1f;
                factor *= 1f;

                var r = TileRandom.RandomInt(x, y, 5672311);
                // The geode band, below 0.002, is fixed and checked first, so factor does not
                // affect it.
                if (r < 8589934u)
                {
                    EntityGenerationHelper.AddEntityBig(Geode, position, 2, 2);
                }
                else if (r < 515396064f * factor)
                {
                    // A separate roll at about half the range picks between the plain and the Left
                    // variant of the same rock size.
                    if (TileRandom.RandomInt(x, y, 3) < 2147483600u)
                        EntityGenerationHelper.AddEntity(RockMagmaSharp3, position);
                    else
                        EntityGenerationHelper.AddEntity(RockMagmaSharp3Left, position);
                }
                else if (r < 816043768f * factor)
                {
                    if (TileRandom.RandomInt(x, y, 3) < 2147483600u)
                        EntityGenerationHelper.AddEntity(RockMagmaSharp4, position);
                    else
                        EntityGenerationHelper.AddEntity(RockMagmaSharp4Left, position);
                }
                else if (r < 1030792128f * factor)
                {
                    if (TileRandom.RandomInt(x, y, 3) < 2147483600u)
                        EntityGenerationHelper.AddEntity(RockMagmaSharp5, position);
                    else
                        EntityGenerationHelper.AddEntity(RockMagmaSharp5Left, position);
                }
                return;
            }

            // Fallback: geode, rocks, crater
            {
                // Reached by every ground type not matched above at this size, including Lava and
                // Sulfur. Bands on randomInt: geode to 0.004, volcanic rock to 0.11, basalt rocks
                // 2 to 4 in 0.04-wide steps to 0.23, impact crater to 0.6.
                var r = randomInt;
                if (r < 17179868u)
                {
                    EntityGenerationHelper.AddEntityBig(Geode, position, 2, 2);
                    return;
                }
                if (r < 472446392u)
                {
                    EntityGenerationHelper.AddEntity(RockVolcanic, position);
                    return;
                }
                if (r < 644245080u)
                {
                    EntityGenerationHelper.AddEntity(BasaltRock2, position);
                    return;
                }
                if (r < 816043768u)
                {
                    EntityGenerationHelper.AddEntity(BasaltRock3, position);
                    return;
                }
                if (r < 987842456u)
                {
                    EntityGenerationHelper.AddEntity(BasaltRock4, position);
                    return;
                }
                if (r < 2576980320u)
                {
                    EntityGenerationHelper.AddEntityBigMatchGround(CraterImpact, position, 2, 2);
                    return;
                }
            }

            // Lava tile: lava fissure or pot
            if (ground == WorldTile.GroundType.Lava)
            {
                // Only reached when randomInt in the fallback was 0.6 or more; then a fissure
                // below 0.2 of this seeded roll, a pot from 0.2 to 0.25, and otherwise a
                // fall-through to the bone-pile roll.
                var r = TileRandom.RandomInt(x, y, 5672311);
                if (r < 858993440u)
                {
                    EntityGenerationHelper.AddEntityBig(FissureLava, position, 2, 2, WorldTile.GroundType.Lava);
                    return;
                }
                if (r < 1073741800u)
                {
                    EntityGenerationHelper.AddEntity(EntityIds.PotAsh, position);
                    return;
                }
            }
        }

        // ── Small tile ─────────────────────────────────────────────────────────────
        if (TileRandom.RandomInt(x, y, 7) < 73014439u)
        {
            // About 0.017 of the range. This applies to tiles of any size, including those under
            // 0.5 and larger tiles whose branches all fell through.
            EntityGenerationHelper.AddEntity(BonePile, position);
            return;
        }

        // Half-size tile (size >= 0.5): fruit explosive spawners, plants/shrubs, rocks or nothing
        if (size >= 0.5f)
        {
            // Ash tile: fruit explosive spawner on high ground (> 0.9), plants/shrubs/rocks
            if (ground == WorldTile.GroundType.Ash)
            {
                // This roll feeds both the 0.003 spawner check here and the band cascade after the
                // GroundValues2 checks.
                var r = TileRandom.RandomInt(x, y, 5672311);
                if (r < 12884901u)
                {
                    EntityGenerationHelper.AddEntity(FruitExplosiveSpawner, position);
                    return;
                }

                var ventValue = worldGenerator.GroundValues2[(int)i];
                // GroundValues2 above 0.9 adds a spawner below about 0.243 of a second roll; below
                // -0.8, a tall tree below about 0.212. Both use seed 963121, the same seed as the
                // size-1 tall-tree check.
                if (ventValue > 0.9f && TileRandom.RandomInt(x, y, 963121) < 1043676981u)
                {
                    EntityGenerationHelper.AddEntity(FruitExplosiveSpawner, position);
                    return;
                }
                if (ventValue < -0.8f && TileRandom.RandomInt(x, y, 963121) < 910533004u)
                {
                    EntityGenerationHelper.AddEntity(TreeAshenTall, position);
                    return;
                }

                // Bands continue above 0.003: basalt rock to 0.007, ember orchid crop to 0.02,
                // sulfur shrub to 0.1, ashen bush to 0.15, pot to 0.17, nothing above.
                if (r < 30064769u)
                    EntityGenerationHelper.AddEntity(BasaltRock1, position);
                else if (r < 85899344u)
                    EntityGenerationHelper.AddCrop(EmberOrchidCrop, position);
                else if (r < 429496720u)
                    EntityGenerationHelper.AddEntity(ShrubSulfur, position);
                else if (r < 644245080u)
                    EntityGenerationHelper.AddEntity(BushAshen, position);
                else if (r < 730144424u)
                    EntityGenerationHelper.AddEntity(EntityIds.PotAsh, position);
                return;
            }

            // Glassy: nothing
            if (ground == WorldTile.GroundType.Glassy)
                return;

            // Volcanic tile: magma sharp rocks
            if (ground == WorldTile.GroundType.Volcanic)
            {
                // Same factor formula as the size-1 Volcanic branch, here scaling bands of 0.1 and
                // 0.19 for the two smallest magma rock sizes.
                var humidity = worldGenerator.GroundValues[(int)i];
                var heat     = worldGenerator.GroundValues2[(int)i];
                var height   = worldGenerator.GroundValues4[(int)i];
                var factor   = (humidity + heat * 2f + height * 4f) / 7f + 1f;
                factor *= 1f;

                var r = TileRandom.RandomInt(x, y, 5672311);
                if (r < 429496720f * factor)
                {
                    if (TileRandom.RandomInt(x, y, 3) < 2147483600u)
                        EntityGenerationHelper.AddEntity(RockMagmaSharp1, position);
                    else
                        EntityGenerationHelper.AddEntity(RockMagmaSharp1Left, position);
                }
                else if (r < 816043768f * factor)
                {
                    if (TileRandom.RandomInt(x, y, 3) < 2147483600u)
                        EntityGenerationHelper.AddEntity(RockMagmaSharp2, position);
                    else
                        EntityGenerationHelper.AddEntity(RockMagmaSharp2Left, position);
                }
                return;
            }

            // Basalt tile: dead trees, corpses, pots
            if (ground == WorldTile.GroundType.Basalt)
            {
                // Bands: stump to 0.06, tree to 0.11, tall tree to 0.19, corpse to 0.32, pot to
                // 0.34; at 0.34 or above the branch does not return and the fallback below runs.
                var r = TileRandom.RandomInt(x, y, 873456789);
                if (r < 257698032u)
                {
                    EntityGenerationHelper.AddEntity(TreeAshenStump, position);
                    return;
                }
                if (r < 472446392u)
                {
                    EntityGenerationHelper.AddEntity(TreeAshen, position);
                    return;
                }
                if (r < 816043768u)
                {
                    EntityGenerationHelper.AddEntity(TreeAshenTall, position);
                    return;
                }
                if (r < 1374389504u)
                {
                    EntityGenerationHelper.AddEntity(CorpseAshen, position);
                    return;
                }
                if (r < 1460288848u)
                {
                    EntityGenerationHelper.AddEntity(EntityIds.PotAsh, position);
                    return;
                }
            }

            // Fallback: sparse rocks, bushes, corpses, pots
            {
                // Reached by Basalt tiles that missed above and by unmatched ground types such as
                // Lava and Sulfur. Below 0.05 of randomInt it returns with nothing, which also
                // keeps a Lava tile from the fissure check. Above that: basalt rock to 0.08, bush
                // to 0.13, corpse, then pot to 0.16.
                var r = randomInt;
                if (r < 214748360u)
                    return;
                if (r < 343597376u)
                {
                    EntityGenerationHelper.AddEntity(BasaltRock1, position);
                    return;
                }
                if (r < 558345736u)
                {
                    EntityGenerationHelper.AddEntity(BushAshen, position);
                    return;
                }
                if (r < 571230611u)  // ~13%
                {
                    EntityGenerationHelper.AddEntity(CorpseAshen, position);
                    return;
                }
                if (r < 687194752u)
                {
                    EntityGenerationHelper.AddEntity(EntityIds.PotAsh, position);
                    return;
                }
            }

            // Lava tile: fissure cracks
            if (ground == WorldTile.GroundType.Lava && TileRandom.RandomInt(x, y, 5672311) < 214748360u)
            {
                // Only Lava tiles whose randomInt was 0.16 or more get here, and then a seeded
                // roll below 0.05 of the range places the fissure.
                EntityGenerationHelper.AddEntityBig(FissureLava, position, 2, 2, WorldTile.GroundType.Lava);
                return;
            }
        }
    }

    /// <summary>
    /// Computes the value whose CubeOut gates iron veins. d is the scaled distance from
    /// VolcanoCenterTile, and the two humidity arrays shift a crater bound. With both at 0,
    /// craterRadius is 0.02 and crater0Factor is (0.11 + 0.02) / 2 = 0.065; From0To1Between then
    /// receives d with 0.065 and 0 as its two bounds.
    /// </summary>
    private static float GetVolcanoDepth(uint x, uint y, uint i)
    {
        var worldGenerator = WorldGeneratorContext.WorldGenerator;
        var humidity       = worldGenerator.HumidityValues[(int)i];
        var depthNoise2    = worldGenerator.HumidityValues2[(int)i];  // use Humidity2 for depth variation
        // Distance between tile coordinates, multiplied by TileToWorldScale before it is compared
        // with the crater bounds.
        var d              = Vector2.Distance(worldGenerator.VolcanoCenterTile, new Vector2(x, y)) * worldGenerator.TileToWorldScale;
        // craterRadius is only used inside crater0Factor, so the humidity terms count twice: each
        // unit of either array raises crater0Factor by 0.015.
        var craterRadius   = 0.02f + depthNoise2 * 0.015f + humidity * 0.015f;
        var crater0Factor  = (0.11f + depthNoise2 * 0.015f + humidity * 0.015f + craterRadius) / 2f;
        return CandideMathHelper.From0To1Between(d, crater0Factor, 0f);
    }
}
