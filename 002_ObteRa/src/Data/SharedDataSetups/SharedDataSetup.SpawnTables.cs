/*
 * Builds every spawn table the game uses and adds each one to the shared SpawnTables collection.
 * It first creates single-entity SpawnModel values. It then composes them into group models whose
 * SubSpawnTables pair an integer range and a float with a weighted list of other models, and these
 * nest several levels deep. Finally it registers SpawnTable entries keyed by string ids: biome
 * tables in day and ":night" pairs, raid tables, and two special tables. Each table's Spawns is a
 * list of (weight, model) pairs, so a table can only refer to models already built above it.
 */
using ObteRa.Models.SpawnSystem;
using Shared;
using Shared.Entity;

namespace ObteRa.Data.SharedDataSetups;

/// <summary>
/// Sets up some shared data. I can't think of a better way to do this at the moment.
/// </summary>
public partial class SharedDataSetup
{

    /// <summary>
    /// Uses only locals and SpawnTables.Add, so each run appends the same set of tables again. Its
    /// one ordering rule comes from C# scoping: a model must be declared before any initializer
    /// that lists it. For example, wolfModel must come before wolfPackModel, wolfPackModel before
    /// critter4Model, and critter4Model before the plains:2 table. Moving a block above its
    /// dependencies will not compile.
    /// </summary>
    private void SetupSpawnTables()
    {
        #region Spawn Models

        // Critters
        SpawnModel deerModel = SpawnModel.EntitySpawn(EntityIds.Deer, EntityType.Critter, false);
        // Every single-entity model here comes from SpawnModel.EntitySpawn with an entity id, an
        // EntityType and a bool. All critter models pass false for the bool.
        SpawnModel frogModel = SpawnModel.EntitySpawn(EntityIds.Frog, EntityType.Critter, false);
        SpawnModel rabbitModel = SpawnModel.EntitySpawn(EntityIds.Rabbit, EntityType.Critter, false);
        SpawnModel mouseModel = SpawnModel.EntitySpawn(EntityIds.Mouse, EntityType.Critter, false);
        SpawnModel birdModel = SpawnModel.EntitySpawn(EntityIds.Bird, EntityType.Critter, false);
        SpawnModel goatMModel = SpawnModel.EntitySpawn(EntityIds.GoatMale, EntityType.Critter, false);
        SpawnModel goatFModel = SpawnModel.EntitySpawn(EntityIds.GoatFemale, EntityType.Critter, false);
        SpawnModel squirrelModel = SpawnModel.EntitySpawn(EntityIds.Squirrel, EntityType.Critter, false);
        SpawnModel whiteDeerModel = SpawnModel.EntitySpawn(EntityIds.DeerWhite, EntityType.Critter, false);
        SpawnModel turtleModel = SpawnModel.EntitySpawn(EntityIds.Turtle, EntityType.Critter, false);
        SpawnModel potmanModel = SpawnModel.EntitySpawn(EntityIds.Potman, EntityType.Critter, false);

        // Hostiles
        SpawnModel ratModel = SpawnModel.EntitySpawn(EntityIds.Rat, EntityType.Hostile, false);
        // The rat tiers are built here but appear only in a few later lists. ratModel is used in
        // the default and critter tables. ratBigModel and ratGiantModel are used only in the
        // forest tables and the rats raid.
        SpawnModel ratBigModel = SpawnModel.EntitySpawn(EntityIds.RatBig, EntityType.Hostile, false);
        SpawnModel ratGiantModel = SpawnModel.EntitySpawn(EntityIds.RatGiant, EntityType.Hostile, false);
        SpawnModel boarModel = SpawnModel.EntitySpawn(EntityIds.Boar, EntityType.Hostile, false);
        SpawnModel wolfModel = SpawnModel.EntitySpawn(EntityIds.Wolf, EntityType.Hostile, false);
        SpawnModel wolfAlphaModel = SpawnModel.EntitySpawn(EntityIds.WolfAlpha, EntityType.Hostile, false);
        SpawnModel bearModel = SpawnModel.EntitySpawn(EntityIds.Bear, EntityType.Hostile, false);
        SpawnModel bearCubModel = SpawnModel.EntitySpawn(EntityIds.BearCub, EntityType.Hostile, false);
        SpawnModel crabModel = SpawnModel.EntitySpawn(EntityIds.Bushcrab, EntityType.Hostile, false);
        // The EntityType comes from each call, not from the section heading above. lizardModel,
        // scarabModel, and later explosiveTurtleModel and lavaLizardModel pass EntityType.Critter
        // even though they sit among the hostile models.
        SpawnModel lizardModel = SpawnModel.EntitySpawn(EntityIds.Lizard, EntityType.Critter, false);
        SpawnModel scarabModel = SpawnModel.EntitySpawn(EntityIds.Scarab, EntityType.Critter, false);
        SpawnModel crabRockModel = SpawnModel.EntitySpawn(EntityIds.CrabRock, EntityType.Hostile, false);
        SpawnModel scorpionSModel = SpawnModel.EntitySpawn(EntityIds.ScorpionSmall, EntityType.Hostile, false);
        SpawnModel scorpionLModel = SpawnModel.EntitySpawn(EntityIds.ScorpionBig, EntityType.Hostile, false);
        SpawnModel vultureModel = SpawnModel.EntitySpawn(EntityIds.Vulture, EntityType.Hostile, false);
        SpawnModel snakeModel = SpawnModel.EntitySpawn(EntityIds.Snake, EntityType.Hostile, false);
        SpawnModel crabBoneModel = SpawnModel.EntitySpawn(EntityIds.CrabBone, EntityType.Hostile, false);
        SpawnModel lavaConstructModel = SpawnModel.EntitySpawn(EntityIds.LavaConstruct, EntityType.Hostile, false);
        SpawnModel lavaSpitterModel = SpawnModel.EntitySpawn(EntityIds.LavaSpitter, EntityType.Hostile, false);
        // lavaSpitterFaceModel is built from EntityIds.Phoenix. The volcanic tables refer to it by
        // this variable name, so searching those tables for the id will not find it.
        SpawnModel lavaSpitterFaceModel = SpawnModel.EntitySpawn(EntityIds.Phoenix, EntityType.Hostile, false);
        SpawnModel lavaSnakeModel = SpawnModel.EntitySpawn(EntityIds.SnakeLava, EntityType.Hostile, false);
        // ashmanModel is the first hostile model that passes true as the third argument. The other
        // true cases are the six fallen models, the four burning fallen models and pyzifaxModel.
        SpawnModel ashmanModel = SpawnModel.EntitySpawn(EntityIds.Ashman, EntityType.Hostile, true);
        SpawnModel fireElementalModel = SpawnModel.EntitySpawn(EntityIds.FireElemental, EntityType.Hostile, false);
        SpawnModel explosiveTurtleModel = SpawnModel.EntitySpawn(EntityIds.TurtleExplosive, EntityType.Critter, false);
        SpawnModel lavaLizardModel = SpawnModel.EntitySpawn(EntityIds.LavaLizard, EntityType.Critter, false);
        SpawnModel swampPlantModel = SpawnModel.EntitySpawn(EntityIds.SwampPlant, EntityType.Hostile, false);
        // fallen0Model through fallen5Model all pass true. The matching NonModel locals below
        // reuse the same ids for 0 to 2 with false, so each id exists in two variants that the
        // tables choose between.
        SpawnModel fallen0Model = SpawnModel.EntitySpawn(EntityIds.Fallen, EntityType.Hostile, true);
        SpawnModel fallen1Model = SpawnModel.EntitySpawn(EntityIds.FallenCrawler, EntityType.Hostile, true);
        SpawnModel fallen2Model = SpawnModel.EntitySpawn(EntityIds.FallenBloat, EntityType.Hostile, true);
        SpawnModel fallen3Model = SpawnModel.EntitySpawn(EntityIds.FallenCenturion, EntityType.Hostile, true);
        SpawnModel fallen4Model = SpawnModel.EntitySpawn(EntityIds.FallenSword, EntityType.Hostile, true);
        SpawnModel fallen5Model = SpawnModel.EntitySpawn(EntityIds.FallenSpear, EntityType.Hostile, true);
        // The NonModel variants differ from fallen0Model to fallen2Model only by the false third
        // argument. Of the tables in this method, undeadHighModel is the only one that lists them.
        SpawnModel fallen0NonModel = SpawnModel.EntitySpawn(EntityIds.Fallen, EntityType.Hostile, false);
        SpawnModel fallen1NonModel = SpawnModel.EntitySpawn(EntityIds.FallenCrawler, EntityType.Hostile, false);
        SpawnModel fallen2NonModel = SpawnModel.EntitySpawn(EntityIds.FallenBloat, EntityType.Hostile, false);
        // fallen3NonModel is built from EntityIds.Wraith, not from the centurion id that
        // fallen3Model uses. The swamp night and ghost town tables list it under this name.
        SpawnModel fallen3NonModel = SpawnModel.EntitySpawn(EntityIds.Wraith, EntityType.Hostile, false);
        SpawnModel skeletonArcherModel = SpawnModel.EntitySpawn(EntityIds.SkeletonArcher, EntityType.Hostile, false);
        SpawnModel skeletonWarriorModel = SpawnModel.EntitySpawn(EntityIds.SkeletonWarrior, EntityType.Hostile, false);
        SpawnModel jumpingSkullModel = SpawnModel.EntitySpawn(EntityIds.JumpingSkull, EntityType.Hostile, false);
        // The burning fallen locals are declared with index 3 before index 2. The tables list them
        // by name, so this declaration order has no effect on the lists that use them.
        SpawnModel burningFallen0 = SpawnModel.EntitySpawn(EntityIds.BurningFallen, EntityType.Hostile, true);
        SpawnModel burningFallen1 = SpawnModel.EntitySpawn(EntityIds.BurningFallenCrawler, EntityType.Hostile, true);
        SpawnModel burningFallen3 = SpawnModel.EntitySpawn(EntityIds.BurningFallenCenturion, EntityType.Hostile, true);
        SpawnModel burningFallen2 = SpawnModel.EntitySpawn(EntityIds.BurningFallenBloat, EntityType.Hostile, true);
        SpawnModel ashenSkeletonArcherModel = SpawnModel.EntitySpawn(EntityIds.AshenSkeletonArcher, EntityType.Hostile, false);
        SpawnModel ashenSkeletonWarriorModel = SpawnModel.EntitySpawn(EntityIds.AshenSkeletonWarrior, EntityType.Hostile, false);
        SpawnModel ashenJumpingSkullModel = SpawnModel.EntitySpawn(EntityIds.AshenJumpingSkull, EntityType.Hostile, false);
        SpawnModel satyrTinyModel = SpawnModel.EntitySpawn(EntityIds.SatyrTiny, EntityType.Hostile, false);
        SpawnModel satyr0Model = SpawnModel.EntitySpawn(EntityIds.SatyrBarbarian, EntityType.Hostile, false);
        SpawnModel satyr1Model = SpawnModel.EntitySpawn(EntityIds.SatyrRanger, EntityType.Hostile, false);
        SpawnModel satyr2Model = SpawnModel.EntitySpawn(EntityIds.SatyrBrute, EntityType.Hostile, false);
        SpawnModel satyrGreyTinyModel = SpawnModel.EntitySpawn(EntityIds.GreySatyrTiny, EntityType.Hostile, false);
        SpawnModel satyrGrey0Model = SpawnModel.EntitySpawn(EntityIds.GreySatyrBarbarian, EntityType.Hostile, false);
        SpawnModel satyrGrey1Model = SpawnModel.EntitySpawn(EntityIds.GreySatyrRanger, EntityType.Hostile, false);
        SpawnModel satyrGrey2Model = SpawnModel.EntitySpawn(EntityIds.GreySatyrBrute, EntityType.Hostile, false);
        SpawnModel magusModel0 = SpawnModel.EntitySpawn(EntityIds.MagusMinerva, EntityType.Hostile, false);
        SpawnModel magusModel1 = SpawnModel.EntitySpawn(EntityIds.MagusDiana, EntityType.Hostile, false);
        SpawnModel magusModel2 = SpawnModel.EntitySpawn(EntityIds.MagusMars, EntityType.Hostile, false);
        SpawnModel magusModel3 = SpawnModel.EntitySpawn(EntityIds.MagusMercury, EntityType.Hostile, false);
        SpawnModel magusModel4 = SpawnModel.EntitySpawn(EntityIds.MagusVulcan, EntityType.Hostile, false);
        SpawnModel magusModel5 = SpawnModel.EntitySpawn(EntityIds.MagusCeres, EntityType.Hostile, false);
        SpawnModel magusModel6 = SpawnModel.EntitySpawn(EntityIds.MagusOrcus, EntityType.Hostile, false);
        SpawnModel magusModel7 = SpawnModel.EntitySpawn(EntityIds.MagusVenus, EntityType.Hostile, false);
        SpawnModel engineerModel0 = SpawnModel.EntitySpawn(EntityIds.Engineer, EntityType.Hostile, false);
        SpawnModel engineerModel1 = SpawnModel.EntitySpawn(EntityIds.MasterEngineer, EntityType.Hostile, false);
        // pyzifaxModel passes true. Among the tables in this method it is listed only by the
        // single-entry pyzifax_scout table at the end.
        SpawnModel pyzifaxModel = SpawnModel.EntitySpawn(EntityIds.PyzifaxScout, EntityType.Hostile, true);
        SpawnModel gorgonModel = SpawnModel.EntitySpawn(EntityIds.Gorgon, EntityType.Hostile, false);

        // Combos
        SpawnModel wolfPackModel = new()
        {
            EntityBaseId = EntityIds.Wolf,
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((3, 5), 1f, new (float, SpawnModel)[] { (1f, wolfModel) })
            }
        };

        // Each group model sets EntityType and SubSpawnTables. Every SubSpawnTables array here
        // holds one tuple of an int pair, a float, and a (weight, model) list. bearFamilyModel,
        // like wolfPackModel above it, also sets EntityBaseId to a bear. Its list has a single
        // bearCubModel entry, so with only one entry that cub model receives the whole weight.
        SpawnModel bearFamilyModel = new()
        {
            EntityBaseId = EntityIds.Bear,
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((1, 3), 1f, new (float, SpawnModel)[] { (1f, bearCubModel) })
            }
        };

        // Sets EntityBaseId to SatyrRanger and lists only satyrTinyModel, with the int pair (2,
        // 3). This model appears in the desert table at .07 and in both satyr-themed raids.
        SpawnModel satyrPack0Model = new()
        {
            EntityBaseId = EntityIds.SatyrRanger,
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((2, 3), 1f, new (float, SpawnModel)[] { (1f, satyrTinyModel) })
            }
        };

        // Sets EntityBaseId to SatyrBrute and lists satyr1Model, which is the SatyrRanger single
        // model. It is the base entity of satyrPack0Model, but without that model's own sub-table.
        SpawnModel satyrPack1Model = new()
        {
            EntityBaseId = EntityIds.SatyrBrute,
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((2, 3), 1f, new (float, SpawnModel)[] { (1f, satyr1Model) })
            }
        };

        // Sets EntityBaseId to FallenCenturion, and its list holds no centurion. The weights sum
        // to 21, so fallen0Model has 10/21, about 48%, the crawler 5/21, and sword and spear 3/21
        // each.
        SpawnModel fallenCenturionModel = new()
        {
            EntityBaseId = EntityIds.FallenCenturion,
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((6, 9), 1f, new (float, SpawnModel)[]
                    {
                        (10f, fallen0Model),
                        (3f, fallen4Model),
                        (3f, fallen5Model),
                        (5f, fallen1Model)
                    })
            }
        };

        // Has no EntityBaseId, so the sub-table alone fills this model. Weights sum to 26.4:
        // fallen0Model gets 10/26.4, about 38%, and jumpingSkullModel at .4 gets about 1.5%.
        SpawnModel darkwoodsModel = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((9, 13), 1f, new (float, SpawnModel)[]
                    {
                        (10f, fallen0Model),
                        (3f, fallen2Model),
                        (3f, fallen4Model),
                        (3f, fallen5Model),
                        (2f, fallen3Model),
                        (5f, fallen1Model),
                        (.4f, jumpingSkullModel)
                    })
            }
        };

        // Its weight list matches darkwoodsModel entry for entry. Only the int pair differs: (17,
        // 25) against (9, 13). Keep the two lists in step by hand when editing either one.
        SpawnModel darkwoodsLargeModel = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((17, 25), 1f, new (float, SpawnModel)[]
                    {
                        (10f, fallen0Model),
                        (3f, fallen2Model),
                        (3f, fallen4Model),
                        (3f, fallen5Model),
                        (2f, fallen3Model),
                        (5f, fallen1Model),
                        (.4f, jumpingSkullModel)
                    })
            }
        };

        // A single-entry list of fallen1Model, the crawler, with the int pair (6, 9). The 10f
        // weight is the entire total, so it does not change the outcome within this list.
        SpawnModel fallenWasteModel = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((6, 9), 1f, new (float, SpawnModel)[]
                    {
                        (10f, fallen1Model)
                    })
            }
        };

        // The male and female goat models are weighted 1 to 1, so each holds half the list.
        // critter1Model lists this herd at .15 next to the single goats at 1 each.
        SpawnModel goatHerdModel = new()
        {
            EntityType = EntityType.Critter,
            SubSpawnTables = new[]
            {
                ((2, 3), 1f, new (float, SpawnModel)[]
                    {
                        (1f, goatMModel),
                        (1f, goatFModel)
                    })
            }
        };

        // Wraps boarModel alone with the int pair (2, 4). critter2Model and critter3Model list it
        // at .01 and .1 next to a single boarModel.
        SpawnModel boarPackModel = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((2, 4), 1f, new (float, SpawnModel)[]
                    {
                        (1f, boarModel)
                    })
            }
        };

        // Holds frogModel alone under the int pair (6, 9). Among the models here, only
        // critter0Model refers to it, at weight .065.
        SpawnModel frogSwarmModel = new()
        {
            EntityType = EntityType.Critter,
            SubSpawnTables = new[]
            {
                ((6, 9), 1f, new (float, SpawnModel)[]
                    {
                        (1f, frogModel)
                    })
            }
        };

        // The pair (1, 1) keeps the range fixed at one. Mouse and squirrel are weighted 2 to 1, so
        // mice take 2/3 of the total. The dryplains tables use this model directly where the
        // plains tables use critter0Model.
        SpawnModel smallCritterModel = new()
        {
            EntityType = EntityType.Critter,
            SubSpawnTables = new[]
            {
                ((1, 1), 1f, new (float, SpawnModel)[]
                    {
                        (2f, mouseModel),
                        (1f, squirrelModel)
                    })
            }
        };

        // Nests smallCritterModel inside another weighted list. The total is 7.065, so the frog
        // swarm's .065 is about 0.92% of this level. A mouse is reached with 6/7.065 × 2/3, about
        // 57%.
        SpawnModel critter0Model = new()
        {
            EntityType = EntityType.Critter,
            SubSpawnTables = new[]
            {
                ((1, 1), 1f, new (float, SpawnModel)[]
                    {
                        (6f, smallCritterModel),
                        (1f, frogModel),
                        (.065f, frogSwarmModel)
                    })
            }
        };

        // The seven weights sum to 9.215. potmanModel at 4 takes about 43%, rabbit 2/9.215 about
        // 22%, and whiteDeerModel at .065 about 0.7%.
        SpawnModel critter1Model = new()
        {
            EntityType = EntityType.Critter,
            SubSpawnTables = new[]
            {
                ((1, 1), 1f, new (float, SpawnModel)[]
                    {
                        (1f, deerModel),
                        (2f, rabbitModel),
                        (1f, goatMModel),
                        (1f, goatFModel),
                        (.065f, whiteDeerModel),
                        (.15f, goatHerdModel),
                        (4f, potmanModel)
                    })
            }
        };

        // This is the only sub-table here whose float element is .5f rather than 1f. Its weights
        // sum to 1.84, so ratModel takes about 82% and boarPackModel at .01 about 0.54%.
        SpawnModel critter2Model = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((1, 1), .5f, new (float, SpawnModel)[]
                    {
                        (1.5f, ratModel),
                        (.33f, boarModel),
                        (.01f, boarPackModel)
                    })
            }
        };

        // Weights sum to 4.1, with rat 2/4.1, boar and crab 1/4.1 each, and boarPackModel .1/4.1,
        // about 2.4%. critter4 to critter8 all nest this model.
        SpawnModel critter3Model = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((1, 1), 1f, new (float, SpawnModel)[]
                    {
                        (2f, ratModel),
                        (1f, boarModel),
                        (1f, crabModel),
                        (.1f, boarPackModel)
                    })
            }
        };

        // Lists crabModel directly and again through critter3Model. With a total of 2.525, crab
        // comes out at about 1/2.525 + (1/2.525 × 1/4.1), roughly 40% + 10% = 50% at this level.
        SpawnModel critter4Model = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((1, 1), 1f, new (float, SpawnModel)[]
                    {
                        (1f, critter3Model),
                        (1f, crabModel),
                        (.33f, bearModel),
                        (.065f, bearFamilyModel),
                        (.13f, wolfPackModel)
                    })
            }
        };

        // Holds the same five entries as critter4Model with different weights. They total 2.11,
        // which makes bearModel at .9 the largest share, about 43%. bearFamilyModel's .1 works out
        // to about 4.7%.
        SpawnModel critter4AModel = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((1, 1), 1f, new (float, SpawnModel)[]
                    {
                        (.6f, critter3Model),
                        (.4f, crabModel),
                        (.9f, bearModel),
                        (.1f, bearFamilyModel),
                        (.11f, wolfPackModel)
                    })
            }
        };

        // Weights sum to 4.13. wolfPackModel's 2 takes about 48% and bearFamilyModel about 24%, so
        // groups outweigh single animals in this tier.
        SpawnModel critter5Model = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((1, 1), 1f, new (float, SpawnModel)[]
                    {
                        (.3f, critter3Model),
                        (.5f, bearModel),
                        (.33f, crabModel),
                        (1f, bearFamilyModel),
                        (2f, wolfPackModel)
                    })
            }
        };

        // Matches critter4Model with its crab and bear entries removed. The dryplains:2 tables use
        // it in critter4Model's place.
        SpawnModel critter6Model = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((1, 1), 1f, new (float, SpawnModel)[]
                    {
                        (1f, critter3Model),
                        (.13f, wolfPackModel)
                    })
            }
        };

        // Keeps critter4AModel's critter3 and wolf pack weights, .6 and .11, without the crab and
        // bear entries. The dryplains:3 tables use it.
        SpawnModel critter7Model = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((1, 1), 1f, new (float, SpawnModel)[]
                    {
                        (.6f, critter3Model),
                        (.11f, wolfPackModel)
                    })
            }
        };

        // Keeps critter5Model's .3 and 2 without crab and bear, so the wolf pack holds 2/2.3,
        // about 87%. The dryplains:4 tables use it.
        SpawnModel critter8Model = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((1, 1), 1f, new (float, SpawnModel)[]
                    {
                        (.3f, critter3Model),
                        (2f, wolfPackModel)
                    })
            }
        };

        // The only list here that uses the NonModel fallen variants. Its sword and spear entries
        // use fallen4Model and fallen5Model, which pass true. The weights sum to 14.15, so each
        // .05 entry is about 0.35%.
        SpawnModel undeadHighModel = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((1, 3), 1f, new (float, SpawnModel)[]
                    {
                        (10f, fallen0NonModel),
                        (4f, fallen1NonModel),
                        (.05f, fallen2NonModel),
                        (.05f, fallen4Model),
                        (.05f, fallen5Model)
                    })
            }
        };

        // Uses only the fallen models that pass true, plus the jumping skull, under the int pair
        // (1, 3). The weights total 23, so fallen0Model's 9 gives about 39%.
        SpawnModel undeadVeryHighModel = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((1, 3), 1f, new (float, SpawnModel)[]
                    {
                        (3f, fallen2Model),
                        (9f, fallen0Model),
                        (4f, fallen1Model),
                        (1f, jumpingSkullModel),
                        (3f, fallen4Model),
                        (3f, fallen5Model)
                    })
            }
        };

        // The int pair is fixed at one here. fallen3Model takes 2 of 5 weight, 40%, which makes
        // this the list that reaches the centurion most directly.
        SpawnModel undeadVeryHighAModel = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((1, 1), 1f, new (float, SpawnModel)[]
                    {
                        (2f, fallen3Model),
                        (1f, fallen2Model),
                        (1f, fallen4Model),
                        (1f, fallen5Model),
                    })
            }
        };

        // undeadHighModel at 100 against fallen0Model at .8 gives about 99.2% nesting into the
        // high list. plains:0:night reaches the direct fallen0Model with only about 25/57 ×
        // .8/100.8 ≈ 0.35% per draw.
        SpawnModel undeadExtremeModel = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((1, 1), 1f, new (float, SpawnModel)[]
                    {
                        (100f, undeadHighModel),
                        (.8f, fallen0Model)
                    })
            }
        };

        // Weights total 112.5: undeadHighModel about 89%, undeadVeryHighModel about 9.8%, and
        // fallenWasteModel about 1.3%.
        SpawnModel undeadExtremeAModel = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((1, 1), 1f, new (float, SpawnModel)[]
                    {
                        (100f, undeadHighModel),
                        (11f, undeadVeryHighModel),
                        (1.5f, fallenWasteModel)
                    })
            }
        };

        // Splits evenly between the high and very high lists, 50 each out of 102. fallenWasteModel
        // takes 2/102, about 2%.
        SpawnModel undeadExtremeBModel = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((1, 1), 1f, new (float, SpawnModel)[]
                    {
                        (50f, undeadHighModel),
                        (50f, undeadVeryHighModel),
                        (2f, fallenWasteModel)
                    })
            }
        };

        // Tilts toward undeadVeryHighModel with 100 of 165, about 61%. fallenWasteModel's 5 is
        // about 3%. Both plains:3:night and dryplains:3:night use this list, and
        // undeadExtremeDModel and undeadExtremeEModel nest it too.
        SpawnModel undeadExtremeCModel = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((1, 1), 1f, new (float, SpawnModel)[]
                    {
                        (60f, undeadHighModel),
                        (100f, undeadVeryHighModel),
                        (5f, fallenWasteModel)
                    })
            }
        };

        // Adds a fourth level of nesting: D nests C, which nests the high and very high lists,
        // which hold the single models. The weights total 131, so the two darkwoods groups
        // together take 19/131, about 14.5%.
        SpawnModel undeadExtremeDModel = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((1, 1), 1f, new (float, SpawnModel)[]
                    {
                        (67f, undeadExtremeCModel),
                        (33f, undeadVeryHighAModel),
                        (12f, fallenCenturionModel),
                        (15f, darkwoodsModel),
                        (4f, darkwoodsLargeModel)
                    })
            }
        };

        // Holds the same five entries as undeadExtremeDModel but a larger total of 136.
        // fallenCenturionModel rises to 17/136, 12.5%, and darkwoodsLargeModel to 7/136, about 5%.
        // The forest 5 and 7 night tables use it.
        SpawnModel undeadExtremeEModel = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((1, 1), 1f, new (float, SpawnModel)[]
                    {
                        (50f, undeadExtremeCModel),
                        (50f, undeadVeryHighAModel),
                        (17f, fallenCenturionModel),
                        (12f, darkwoodsModel),
                        (7f, darkwoodsLargeModel)
                    })
            }
        };

        // Weights sum to 173, led by the tiny grey satyr at about 40%. Through greySatyrs1 to
        // greySatyrs3 the tiny weight drops from 70 to 25 while the brute weight rises.
        SpawnModel greySatyrs0Model = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((1, 1), 1f, new (float, SpawnModel)[]
                    {
                        (70f, satyrGreyTinyModel),
                        (50f, satyrGrey0Model),
                        (33f, satyrGrey1Model),
                        (20f, satyrGrey2Model)
                    })
            }
        };

        SpawnModel greySatyrs1Model = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((1, 1), 1f, new (float, SpawnModel)[]
                    {
                        (45f, satyrGreyTinyModel),
                        (50f, satyrGrey0Model),
                        (50f, satyrGrey1Model),
                        (35f, satyrGrey2Model)
                    })
            }
        };

        // The first grey satyr list whose int pair is wider than (1, 1). It is (1, 3) here and (2,
        // 5) in greySatyrs3Model below.
        SpawnModel greySatyrs2Model = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((1, 3), 1f, new (float, SpawnModel)[]
                    {
                        (37f, satyrGreyTinyModel),
                        (50f, satyrGrey0Model),
                        (50f, satyrGrey1Model),
                        (50f, satyrGrey2Model)
                    })
            }
        };

        // Weights total 195, with satyrGrey1Model at 70, about 36%. Only the forest:5 day table
        // uses this widest (2, 5) grey satyr list.
        SpawnModel greySatyrs3Model = new()
        {
            EntityType = EntityType.Hostile,
            SubSpawnTables = new[]
            {
                ((2, 5), 1f, new (float, SpawnModel)[]
                    {
                        (25f, satyrGreyTinyModel),
                        (50f, satyrGrey0Model),
                        (70f, satyrGrey1Model),
                        (50f, satyrGrey2Model)
                    })
            }
        };

        #endregion

        #region Spawn Tables

        (float, SpawnModel)[] defaultSpawns = new (float, SpawnModel)[]
        {
            (2, mouseModel),
            (1, ratModel)
        };

        (float, SpawnModel)[] defaultNightSpawns = new (float, SpawnModel)[]
        {
            (6f, fallen0Model),
            (2, fallen1Model),
            (1f, fallen2Model)
        };

        // Six locations register their day and night tables from the two shared arrays declared
        // above: beach, lake, mountains, ocean, river and road. Editing defaultSpawns or
        // defaultNightSpawns therefore changes all six. defaultSpawns weights mouse 2 to rat 1,
        // and the night list weights the fallen 6 : 2 : 1. Integer literals such as 2 convert to
        // float in these tuples.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:beach",
            Spawns = defaultSpawns
        });

        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:beach:night",
            Spawns = defaultNightSpawns
        });

        // The plains tables run from tier 0 to 4, each with a ":night" twin. Each night table
        // keeps the day critter entries, raises the hostile critter weight and adds an undead
        // list. Here the weights total 27.3, so critter2Model's 2.3 is about 8.4%.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:plains:0",
            Spawns = new (float, SpawnModel)[]
            {
                (15, critter0Model),
                (10, critter1Model),
                (2.3f, critter2Model)
            }
        });

        // critter2Model rises from 2.3 to 7, and undeadExtremeModel enters at 25. The total
        // becomes 57, so undead takes about 44% per draw.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:plains:0:night",
            Spawns = new (float, SpawnModel)[]
            {
                (15, critter0Model),
                (10, critter1Model),
                (7, critter2Model),
                (25, undeadExtremeModel),
            }
        });

        // Replaces critter2Model with critter3Model at 7.5. Out of 27.5 that is about 27% hostile.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:plains:1",
            Spawns = new (float, SpawnModel)[]
            {
                (10f, critter0Model),
                (10f, critter1Model),
                (7.5f, critter3Model),
            }
        });

        // critter3Model rises to 9 and undeadExtremeAModel enters at 27, out of a total of 56.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:plains:1:night",
            Spawns = new (float, SpawnModel)[]
            {
                (10f, critter0Model),
                (10f, critter1Model),
                (9f, critter3Model),
                (27f, undeadExtremeAModel),
            }
        });

        // Adds greySatyrs0Model at 15 beside critter4Model at 12. Out of 45, the grey satyrs take
        // a third by day.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:plains:2",
            Spawns = new (float, SpawnModel)[]
            {
                (8f, critter0Model),
                (10f, critter1Model),
                (12, critter4Model),
                (15, greySatyrs0Model),
            }
        });

        // The night version drops the grey satyr list and uses undeadExtremeBModel at 29. This
        // pattern repeats for the tier 2 to 4 plains and dryplains tables.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:plains:2:night",
            Spawns = new (float, SpawnModel)[]
            {
                (8f, critter0Model),
                (10f, critter1Model),
                (16, critter4Model),
                (29f, undeadExtremeBModel),
            }
        });

        // Weights total 50, with greySatyrs1Model at 20, which is 40%.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:plains:3",
            Spawns = new (float, SpawnModel)[]
            {
                (5, critter0Model),
                (10, critter1Model),
                (15, critter4AModel),
                (20, greySatyrs1Model),
            }
        });

        // undeadExtremeCModel at 31 out of 65, about 48%.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:plains:3:night",
            Spawns = new (float, SpawnModel)[]
            {
                (5f, critter0Model),
                (10f, critter1Model),
                (19f, critter4AModel),
                (31f, undeadExtremeCModel),
            }
        });

        // Tier 4 is the first plains tier that lists the skeleton models directly. The total is
        // 74, with greySatyrs2Model at 24, about 32%.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:plains:4",
            Spawns = new (float, SpawnModel)[]
            {
                (5f, critter0Model),
                (10f, critter1Model),
                (15f, critter5Model),
                (15f, skeletonWarriorModel),
                (5f, skeletonArcherModel),
                (24f, greySatyrs2Model),
            }
        });

        // undeadExtremeDModel at 39 out of 97, about 40%. The skeleton weights rise from 15 and 5
        // to 18 and 7.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:plains:4:night",
            Spawns = new (float, SpawnModel)[]
            {
                (5f, critter0Model),
                (10f, critter1Model),
                (18f, critter5Model),
                (18f, skeletonWarriorModel),
                (7f, skeletonArcherModel),
                (39f, undeadExtremeDModel),
            }
        });

        // The dryplains tables mirror the plains tiers. They use smallCritterModel in
        // critter0Model's place and critter6, 7 and 8 in place of critter4, 4A and 5, with only
        // slightly different weights.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:dryplains:0",
            Spawns = new (float, SpawnModel)[]
            {
                (13, smallCritterModel),
                (8, critter1Model),
                (3f, critter2Model)
            }
        });

        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:dryplains:0:night",
            Spawns = new (float, SpawnModel)[]
            {
                (13, smallCritterModel),
                (8, critter1Model),
                (9, critter2Model),
                (25, undeadExtremeModel),
            }
        });

        // critter3Model at 10 out of 26, about 38%, which is a larger share than plains:1's 27%.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:dryplains:1",
            Spawns = new (float, SpawnModel)[]
            {
                (8f, smallCritterModel),
                (8f, critter1Model),
                (10f, critter3Model),
            }
        });

        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:dryplains:1:night",
            Spawns = new (float, SpawnModel)[]
            {
                (8f, smallCritterModel),
                (8f, critter1Model),
                (13f, critter3Model),
                (27f, undeadExtremeAModel),
            }
        });

        // critter6Model at 12 and greySatyrs0Model at 15, out of 41.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:dryplains:2",
            Spawns = new (float, SpawnModel)[]
            {
                (6f, smallCritterModel),
                (8f, critter1Model),
                (12, critter6Model),
                (15, greySatyrs0Model),
            }
        });

        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:dryplains:2:night",
            Spawns = new (float, SpawnModel)[]
            {
                (6f, smallCritterModel),
                (8f, critter1Model),
                (16, critter6Model),
                (29f, undeadExtremeBModel),
            }
        });

        // critter7Model at 15 and greySatyrs1Model at 20, out of 47.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:dryplains:3",
            Spawns = new (float, SpawnModel)[]
            {
                (4f, smallCritterModel),
                (8f, critter1Model),
                (15, critter7Model),
                (20, greySatyrs1Model),
            }
        });

        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:dryplains:3:night",
            Spawns = new (float, SpawnModel)[]
            {
                (4f, smallCritterModel),
                (8f, critter1Model),
                (19f, critter7Model),
                (31f, undeadExtremeCModel),
            }
        });

        // Has the same skeleton and grey satyr weights as plains:4 but a total of 71.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:dryplains:4",
            Spawns = new (float, SpawnModel)[]
            {
                (4f, smallCritterModel),
                (8f, critter1Model),
                (15f, critter8Model),
                (15f, skeletonWarriorModel),
                (5f, skeletonArcherModel),
                (24f, greySatyrs2Model),
            }
        });

        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:dryplains:4:night",
            Spawns = new (float, SpawnModel)[]
            {
                (4f, smallCritterModel),
                (8f, critter1Model),
                (18f, critter8Model),
                (18f, skeletonWarriorModel),
                (7f, skeletonArcherModel),
                (39f, undeadExtremeDModel),
            }
        });

        // The forest tables cover tiers 3, 4, 5 and 7. Their day totals grow from 85 to 155, 205
        // and 190.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:forest:3",
            Spawns = new (float, SpawnModel)[]
            {
                (10, critter0Model),
                (20f, critter1Model),
                (30, critter4AModel),
                (25, greySatyrs1Model),
            }
        });

        // undeadExtremeCModel at 70 out of 130, about 54%, which is a larger undead share than any
        // plains night table.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:forest:3:night",
            Spawns = new (float, SpawnModel)[]
            {
                (10f, critter0Model),
                (20f, critter1Model),
                (30f, critter4AModel),
                (70f, undeadExtremeCModel),
            }
        });

        // The first forest tier with ratBigModel, at 5 out of 155, about 3.2%.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:forest:4",
            Spawns = new (float, SpawnModel)[]
            {
                (10f, critter0Model),
                (20f, critter1Model),
                (45, critter5Model),
                (15, skeletonWarriorModel),
                (10f, skeletonArcherModel),
                (50, greySatyrs2Model),
                (5f, ratBigModel),
            }
        });

        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:forest:4:night",
            Spawns = new (float, SpawnModel)[]
            {
                (10f, critter0Model),
                (20f, critter1Model),
                (45, critter5Model),
                (15, skeletonWarriorModel),
                (10f, skeletonArcherModel),
                (70f, undeadExtremeDModel),
                (5f, ratBigModel),
            }
        });

        // Uses greySatyrs3Model at 60, the only table that lists it. The skeleton weights rise to
        // 35 and 30.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:forest:5",
            Spawns = new (float, SpawnModel)[]
            {
                (10f, critter0Model),
                (20f, critter1Model),
                (45, critter5Model),
                (35, skeletonWarriorModel),
                (30f, skeletonArcherModel),
                (60f, greySatyrs3Model),
                (5f, ratBigModel),
            }
        });

        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:forest:5:night",
            Spawns = new (float, SpawnModel)[]
            {
                (10f, critter0Model),
                (20f, critter1Model),
                (45, critter5Model),
                (35, skeletonWarriorModel),
                (30f, skeletonArcherModel),
                (70f, undeadExtremeEModel),
                (5f, ratBigModel),
            }
        });

        // No grey satyr entry here. ratGiantModel joins ratBigModel at 5 each, out of 190.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:forest:7",
            Spawns = new (float, SpawnModel)[]
            {
                (10f, critter0Model),
                (20f, critter1Model),
                (50, critter5Model),
                (50, skeletonWarriorModel),
                (50f, skeletonArcherModel),
                (5f, ratBigModel),
                (5f, ratGiantModel),
            }
        });

        // undeadExtremeEModel at 100 out of 290, about 34.5%. That is a smaller share than
        // forest:5:night's 70 out of 215, about 33%, plus its heavier totals elsewhere.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:forest:7:night",
            Spawns = new (float, SpawnModel)[]
            {
                (10f, critter0Model),
                (20f, critter1Model),
                (50, critter5Model),
                (50, skeletonWarriorModel),
                (50f, skeletonArcherModel),
                (100f, undeadExtremeEModel),
                (5f, ratBigModel),
                (5f, ratGiantModel),
            }
        });

        // Assigns the same defaultSpawns and defaultNightSpawns arrays as the beach.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:lake",
            Spawns = defaultSpawns
        });

        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:lake:night",
            Spawns = defaultNightSpawns
        });

        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:mountains",
            Spawns = defaultSpawns
        });

        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:mountains:night",
            Spawns = defaultNightSpawns
        });

        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:ocean",
            Spawns = defaultSpawns
        });

        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:ocean:night",
            Spawns = defaultNightSpawns
        });

        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:river",
            Spawns = defaultSpawns
        });

        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:river:night",
            Spawns = defaultNightSpawns
        });

        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:road",
            Spawns = defaultSpawns
        });

        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:road:night",
            Spawns = defaultNightSpawns
        });

        // Lists single models directly rather than nesting critter groups. The total is 63.087, so
        // satyrPack1Model's .017 is about 0.027% and satyrPack0Model's .07 about 0.11%.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:desert",
            Spawns = new (float, SpawnModel)[]
            {
                (10f, lizardModel),
                (10f, scarabModel),
                (10f, scorpionSModel),
                (5f, scorpionLModel),
                (1f, vultureModel),
                (10f, snakeModel),
                (3f, satyrTinyModel),
                (2f, satyr0Model),
                (2f, satyr2Model),
                (2f, satyr1Model),
                (2f, potmanModel),
                (5f, crabRockModel),
                (1f, turtleModel),
                (.07f, satyrPack0Model),
                (.017f, satyrPack1Model)
            }
        });

        // Cuts the desert animals to 2 each and adds four fallen entries at 5 each, 20 out of
        // 55.5, about 36%. Skeletons enter at 10 each.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:desert:night",
            Spawns = new (float, SpawnModel)[]
            {
                (2, lizardModel),
                (2, scarabModel),
                (2, scorpionSModel),
                (2, scorpionLModel),
                (1f, vultureModel),
                (2f, snakeModel),
                (5f, fallen0Model),
                (5f, fallen2Model),
                (5f, fallen3Model),
                (5f, fallen1Model),
                (.5f, potmanModel),
                (10f, skeletonArcherModel),
                (10f, skeletonWarriorModel),
                (3f, crabRockModel),
                (1f, turtleModel),
            }
        });

        // Totals 12, and swampPlantModel at 2 takes about 17%. This table has no nested group
        // models.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:swamp",
            Spawns = new (float, SpawnModel)[]
            {
                (2f, satyr0Model),
                (2f, satyr1Model),
                (2f, potmanModel),
                (1f, skeletonArcherModel),
                (1f, skeletonWarriorModel),
                (1f, crabModel),
                (2f, swampPlantModel),
                (1f, turtleModel)
            }
        });

        // Totals 22. fallen3NonModel, the Wraith model, sits at 1/22 next to the centurion
        // fallen3Model at 6.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:swamp:night",
            Spawns = new (float, SpawnModel)[]
            {
                (6f, fallen0Model),
                (6f, fallen2Model),
                (2, fallen1Model),
                (6f, fallen3Model),
                (1f, fallen3NonModel),
                (1f, crabModel)
            }
        });

        // The ghost town day and night tables, and both center tables below, hold the same four
        // models at weight 1 each. Each model takes 25%, so a change meant for all four tables
        // must be made four times.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:ghost_town",
            Spawns = new (float, SpawnModel)[]
            {
                (1f, skeletonArcherModel),
                (1f, skeletonWarriorModel),
                (1f, fallen3NonModel),
                (1f, jumpingSkullModel)
            }
        });

        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:ghost_town:night",
            Spawns = new (float, SpawnModel)[]
            {
                (1f, skeletonArcherModel),
                (1f, skeletonWarriorModel),
                (1f, fallen3NonModel),
                (1f, jumpingSkullModel)
            }
        });

        // Matches the plain ghost town entries exactly.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:ghost_town_center",
            Spawns = new (float, SpawnModel)[]
            {
                (1f, skeletonArcherModel),
                (1f, skeletonWarriorModel),
                (1f, fallen3NonModel),
                (1f, jumpingSkullModel),
            }
        });

        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:ghost_town_center:night",
            Spawns = new (float, SpawnModel)[]
            {
                (1f, skeletonArcherModel),
                (1f, skeletonWarriorModel),
                (1f, fallen3NonModel),
                (1f, jumpingSkullModel)
            }
        });

        // Eleven models at 1 plus lavaLizardModel at 3 give a total of 14, so the lava lizard
        // takes about 21%.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:volcanic",
            Spawns = new (float, SpawnModel)[]
            {
                (1f, ashenSkeletonArcherModel),
                (1f, ashenSkeletonWarriorModel),
                (1f, ashenJumpingSkullModel),
                (1f, ashmanModel),
                (1f, lavaSnakeModel),
                (1f, lavaSpitterFaceModel),
                (1f, fireElementalModel),
                (1f, lavaConstructModel),
                (1f, lavaSpitterModel),
                (1f, crabBoneModel),
                (1f, explosiveTurtleModel),
                (3f, lavaLizardModel)
            }
        });

        // Adds the four burning fallen models at 5 each in front of the day list. They take 20 of
        // 34, about 59%.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:volcanic:night",
            Spawns = new (float, SpawnModel)[]
            {
                (5f, burningFallen0),
                (5f, burningFallen1),
                (5f, burningFallen2),
                (5f, burningFallen3),
                (1f, ashenSkeletonArcherModel),
                (1f, ashenSkeletonWarriorModel),
                (1f, ashenJumpingSkullModel),
                (1f, ashmanModel),
                (1f, lavaSnakeModel),
                (1f, lavaSpitterFaceModel),
                (1f, fireElementalModel),
                (1f, lavaConstructModel),
                (1f, lavaSpitterModel),
                (1f, crabBoneModel),
                (1f, explosiveTurtleModel),
                (3f, lavaLizardModel)
            }
        });

        // Raises lavaConstructModel to 3, lavaSpitterModel to 5 and lavaLizardModel to 4, for a
        // total of 21. The spitter takes about 24%.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:volcanic_center",
            Spawns = new (float, SpawnModel)[]
            {
                (1f, ashenSkeletonArcherModel),
                (1f, ashenSkeletonWarriorModel),
                (1f, ashenJumpingSkullModel),
                (1f, ashmanModel),
                (1f, lavaSnakeModel),
                (1f, lavaSpitterFaceModel),
                (1f, fireElementalModel),
                (3f, lavaConstructModel),
                (5f, lavaSpitterModel),
                (1f, crabBoneModel),
                (1f, explosiveTurtleModel),
                (4f, lavaLizardModel)
            }
        });

        // The night list keeps the center's construct and spitter weights but sets lavaLizardModel
        // back to 3. Its total is 40, and the burning fallen take half.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:volcanic_center:night",
            Spawns = new (float, SpawnModel)[]
            {
                (5f, burningFallen0),
                (5f, burningFallen1),
                (5f, burningFallen2),
                (5f, burningFallen3),
                (1f, ashenSkeletonArcherModel),
                (1f, ashenSkeletonWarriorModel),
                (1f, ashenJumpingSkullModel),
                (1f, ashmanModel),
                (1f, lavaSnakeModel),
                (1f, lavaSpitterFaceModel),
                (1f, fireElementalModel),
                (3f, lavaConstructModel),
                (5f, lavaSpitterModel),
                (1f, crabBoneModel),
                (1f, explosiveTurtleModel),
                (3f, lavaLizardModel)
            }
        });

        // Mixes ordinary and ashen skeletons. Warrior and archer together weigh 19 out of 39.5,
        // about 48%.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:volcanic_edge",
            Spawns = new (float, SpawnModel)[]
            {
                (4f, burningFallen0),
                (3f, burningFallen1),
                (2f, burningFallen2),
                (1f, burningFallen3),
                (8f, skeletonArcherModel),
                (1.5f, ashenSkeletonArcherModel),
                (11f, skeletonWarriorModel),
                (2f, ashenSkeletonWarriorModel),
                (5f, ashenJumpingSkullModel),
                (1f, explosiveTurtleModel),
                (1f, lavaLizardModel)
            }
        });

        // Drops explosiveTurtleModel and shrinks the skeleton weights, so the burning fallen take
        // 10 out of 16.25, about 61.5%.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:volcanic_edge:night",
            Spawns = new (float, SpawnModel)[]
            {
                (4f, burningFallen0),
                (3f, burningFallen1),
                (2f, burningFallen2),
                (1f, burningFallen3),
                (.5f, skeletonArcherModel),
                (1f, ashenSkeletonArcherModel),
                (.75f, skeletonWarriorModel),
                (1.5f, ashenSkeletonWarriorModel),
                (2f, ashenJumpingSkullModel),
                (.5f, lavaLizardModel)
            }
        });

        // Totals 10.2, and skeletonWarriorModel at 6 takes about 59%.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:volcanic_tendril",
            Spawns = new (float, SpawnModel)[]
            {
                (6f, skeletonWarriorModel),
                (1f, ashenSkeletonWarriorModel),
                (3f, ashenJumpingSkullModel),
                (.2f, explosiveTurtleModel)
            }
        });

        // Swaps the warrior weights: the ashen warrior rises to 6 out of 12.2, about 49%.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "spawn_table:volcanic_tendril:night",
            Spawns = new (float, SpawnModel)[]
            {
                (3f, skeletonWarriorModel),
                (6f, ashenSkeletonWarriorModel),
                (3f, ashenJumpingSkullModel),
                (.2f, explosiveTurtleModel)
            }
        });

        // The raid tables use ids starting with "raid:" and have no night twin. Rats are weighted
        // 9 : 3 : 1, so the giant rat is 1 in 13.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "raid:rats",
            Spawns = new (float, SpawnModel)[]
            {
                (9f, ratModel),
                (3f, ratBigModel),
                (1f, ratGiantModel)
            }
        });

        // A single entry, so its 8f weight is the whole total and potmanModel is the only result.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "raid:potmen",
            Spawns = new (float, SpawnModel)[]
            {
                (8f, potmanModel)
            }
        });

        // Weights total 8.4, and the tiny grey satyr at 5 takes about 60%.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "raid:grey_satyr",
            Spawns = new (float, SpawnModel)[]
            {
                (1.5f, satyrGrey0Model),
                (.9f, satyrGrey1Model),
                (1f, satyrGrey2Model),
                (5, satyrGreyTinyModel)
            }
        });

        // Weights total 2.828. The darkwoods groups sit at .006 and .002, about 0.21% and 0.07%.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "raid:fallen:1",
            Spawns = new (float, SpawnModel)[]
            {
                (1.5f, fallen0Model),
                (1f, fallen1Model),
                (.3f, fallen2Model),
                (.02f, fallen3Model),
                (.002f, darkwoodsLargeModel),
                (.006f, darkwoodsModel)
            }
        });

        // Lists both satyr pack models at 1 each beside the single satyrs. The total is 10.5, so
        // the packs together take about 19%.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "raid:satyr",
            Spawns = new (float, SpawnModel)[]
            {
                (1f, satyrPack1Model),
                (1f, satyrPack0Model),
                (1.5f, satyr0Model),
                (1f, satyr1Model),
                (1f, satyr2Model),
                (5, satyrTinyModel)
            }
        });

        // Holds the same six entries as raid:satyr, with satyrPack0Model lowered to .3 and
        // satyr1Model to .6, out of 9.4.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "raid:pyzifax",
            Spawns = new (float, SpawnModel)[]
            {
                (1f, satyrPack1Model),
                (.3f, satyrPack0Model),
                (1.5f, satyr0Model),
                (.6f, satyr1Model),
                (1f, satyr2Model),
                (5, satyrTinyModel)
            }
        });

        // Weights total 18.93. gorgonModel at .7 is about 3.7%, and snakeModel at 8 about 42%.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "raid:gorgons",
            Spawns = new (float, SpawnModel)[]
            {
                (.7f, gorgonModel),
                (3f, scorpionLModel),
                (6f, scorpionSModel),
                (8f, snakeModel),
                (.5f, crabRockModel),
                (.33f, vultureModel),
                (.2f, magusModel2),
                (.2f, magusModel3)
            }
        });

        // Weights total 11.3. The Engineer at 8 is about 71%, and magusModel5 at .3 about 2.7%.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "raid:cyclopelli",
            Spawns = new (float, SpawnModel)[]
            {
                (2f, engineerModel1),
                (8f, engineerModel0),
                (.25f, lavaConstructModel),
                (.75f, fireElementalModel),
                (.3f, magusModel5)
            }
        });

        // Weights total 27, led by the burning fallen models at 25 of 27, about 93%.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "raid:fallen:3",
            Spawns = new (float, SpawnModel)[]
            {
                (10f, burningFallen0),
                (8f, burningFallen1),
                (4f, burningFallen2),
                (3f, burningFallen3),
                (1f, ashenSkeletonArcherModel),
                (1f, ashenSkeletonWarriorModel)
            }
        });

        // Two scorpion sizes weighted 3 to 2, so the small one takes 60%.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "scorpion_trap",
            Spawns = new (float, SpawnModel)[]
            {
                (3f, scorpionSModel),
                (2f, scorpionLModel)
            }
        });

        // A single entry for pyzifaxModel, the only table in this method that lists it.
        SpawnTables.Add(new SpawnTable()
        {
            Id = "pyzifax_scout",
            Spawns = new (float, SpawnModel)[]
            {
                (1f, pyzifaxModel)
            }
        });

        #endregion
    }
}
