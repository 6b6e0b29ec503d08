/*
 * Builds the crop catalogue by appending one CropData record per crop to Crops inside SetupCrops:
 * twenty-five records, in the order written. Each record gives string ids, a dry and a wet growth
 * time, a stage count, the biome categories it may grow in and a CropType. Each harvestable crop
 * gets its yields by handing a DropTableModel to DropTableSystem.FromDropTableModel, and every one
 * except olive fills both DropTable and WildDropTable. The five sapling entries set no tables;
 * instead they describe an entity to spawn, and a structure type for the tile, when growth
 * completes.
 */
using System.Numerics;
using Vector3 = System.Numerics.Vector3;
using ObteRa.Data.DataModels;
using Shared;
using Shared.Models.DropTables;
using static Shared.Models.WorldTile;

namespace ObteRa.Data.SharedDataSetups;

public partial class SharedDataSetup
{
    /// <summary>
    /// Takes no input and reads no state; it only adds records to Crops. Every id here is a plain
    /// string literal, so the compiler does not check that an ItemId such as "seed:wheat" names a
    /// real item. A typo or a rename in one place still builds, and the mismatch only shows when
    /// the string is used.
    /// </summary>
    private void SetupCrops()
    {
        // Wheat ties with cabbage as the quickest crop in this method: 40 dry against 20 wet
        // minutes, so watering saves 20 minutes. Over StageCount 8 that averages 2.5 minutes per
        // stage when wet and 5 when dry. Only "plains" is allowed as a biome category.
        Crops.Add(new CropData
        {
            Id = "crop:wheat",
            DisplayId = "crop_display:wheat",
            DryGrowthTime = TimeSpan.FromMinutes(40),
            WetGrowthTime = TimeSpan.FromMinutes(20),
            StageCount = 8,
            AllowedBiomeCategories = ["plains"],
            CropType = CropType.Plant,
            
            DropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Cultivated wheat lists "material:wheat" at 1 to 3 with chance 100, then
                        // two separate "seed:wheat" entries: one at chance 100 and an extra single
                        // seed at chance 8. Keeping the seed as two entries, rather than one entry
                        // with MaxAmount 2, gives the second seed its own lower chance. Folding
                        // them together would change the seed odds.
                        ItemId = "material:wheat",
                        MinAmount = 1,
                        MaxAmount = 3,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:wheat",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:wheat",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 8
                    }
                ]
            }),

            WildDropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // The wild table gives less wheat but more seed than the cultivated one.
                        // It has one "material:wheat" at 100 plus a second at 25, against 1 to 3
                        // cultivated. Seeds come as 1 to 2 at 100 plus another at 77, against 1
                        // plus an extra at 8 cultivated.
                        ItemId = "material:wheat",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "material:wheat",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 25
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:wheat",
                        MinAmount = 1,
                        MaxAmount = 2,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:wheat",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 77
                    }
                ]
            })
        });
        
        // Olive is a FruitTree with AllowRepeatableHarvest set. It is the only harvestable entry
        // here that leaves WildDropTable unset, so that property keeps whatever value CropData
        // gives it by default. Its 100 dry against 60 wet minutes means watering saves 40 minutes,
        // 40 percent of the dry time; over 8 stages that averages 7.5 wet minutes each.
        Crops.Add(new CropData
        {
            Id = "crop:olive",
            DisplayId = "crop_display:olive",
            DryGrowthTime = TimeSpan.FromMinutes(100),
            WetGrowthTime = TimeSpan.FromMinutes(60),
            StageCount = 8,
            AllowedBiomeCategories = ["plains"],
            AllowRepeatableHarvest = true,
            CropType = CropType.FruitTree,
            
            DropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Each harvest yields 1 to 3 "food:olive" at chance 100. Seed comes only
                        // from the second entry, at chance 10, with no sure seed as wheat has, so
                        // new olive seed depends on that low-chance entry alone.
                        ItemId = "food:olive",
                        MinAmount = 1,
                        MaxAmount = 3,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:olive",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 10
                    }
                ]
            })
        });
        
        // Watering halves grape's time, 80 dry against 40 wet minutes, as for the mushrooms; like
        // every other entry in this method, dry stays within 2 times wet.
        Crops.Add(new CropData
        {
            Id = "crop:grape",
            DisplayId = "crop_display:grape",
            DryGrowthTime = TimeSpan.FromMinutes(80),
            WetGrowthTime = TimeSpan.FromMinutes(40),
            StageCount = 8,
            AllowedBiomeCategories = ["plains", "desert", "swamp"],
            AllowRepeatableHarvest = true,
            CropType = CropType.Plant,
            
            DropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Cultivated grape yields 1 to 2 "food:grape" at chance 100 and
                        // "seed:grape" only at chance 10. Grape is one of five entries here with
                        // AllowRepeatableHarvest, and the only one of them allowed in "desert".
                        ItemId = "food:grape",
                        MinAmount = 1,
                        MaxAmount = 2,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:grape",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 10
                    }
                ]
            }),

            WildDropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // The wild table adds a second single grape at chance 25 on top of the
                        // sure one. Its seed entry runs from MinAmount 0 to MaxAmount 2 at chance
                        // 100, so even this sure entry has zero seeds as its lower bound. It is
                        // the only entry in this method with MinAmount 0 at chance 100.
                        ItemId = "food:grape",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "food:grape",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 25
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:grape",
                        MinAmount = 0,
                        MaxAmount = 2,
                        SpawnChance = 100
                    }
                ]
            })
        });
        
        // Cabbage matches wheat in timing (40 dry and 20 wet minutes over 8 stages) and in its
        // plains-only biome. It differs in yielding a food item rather than a material, and in the
        // shape of its wild table.
        Crops.Add(new CropData
        {
            Id = "crop:cabbage",
            DisplayId = "crop_display:cabbage",
            DryGrowthTime = TimeSpan.FromMinutes(40),
            WetGrowthTime = TimeSpan.FromMinutes(20),
            AllowedBiomeCategories = ["plains"],
            StageCount = 8,
            CropType = CropType.Plant,
            
            DropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Cultivated cabbage repeats wheat's seed layout: one "seed:cabbage" at
                        // chance 100 plus an extra at 8. It gives exactly one "food:cabbage" per
                        // harvest, since MinAmount and MaxAmount are both 1.
                        ItemId = "food:cabbage",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:cabbage",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:cabbage",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 8
                    }
                ]
            }),

            WildDropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Unlike the cultivated table, the wild one has no sure seed:
                        // "seed:cabbage" appears only at chance 25. Food gets a sure head plus a
                        // second at chance 15, so a wild plant can give food and no seed at all.
                        ItemId = "food:cabbage",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "food:cabbage",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 15
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:cabbage",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 25
                    }
                ]
            })
        });
        
        // Six mushroom entries follow as three pairs, one pair per species. All six share 80 dry
        // and 40 wet minutes, forest or swamp, and CropType Mushroom, and the two entries of a
        // pair carry identical tables. The _1 entry has StageCount 2 and the _2 entry StageCount
        // 1, so at 40 wet minutes two stages average 20 minutes each while a single stage spans
        // all 40.
        Crops.Add(new CropData
        {
            Id = "crop:mushroom_boletus_1",
            DisplayId = "crop_display:mushroom_boletus_1",
            DryGrowthTime = TimeSpan.FromMinutes(80),
            WetGrowthTime = TimeSpan.FromMinutes(40),
            AllowedBiomeCategories = ["forest", "swamp"],
            CropType = CropType.Mushroom,
            StageCount = 2,
            
            DropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Cultivated boletus yields one "food:mushroom:boletus" and one
                        // "seed:mushroom:boletus" at chance 100, plus a second seed at chance 25.
                        // That extra-seed chance is above the 8 used by wheat and cabbage.
                        ItemId = "food:mushroom:boletus",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:mushroom:boletus",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:mushroom:boletus",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 25
                    }
                ]
            }),
            
            WildDropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Wild boletus gives more food than cultivated, 2 to 3 against 1. Its seed
                        // comes only at chance 10 with no sure seed, so in these tables only the
                        // cultivated one promises a seed.
                        ItemId = "food:mushroom:boletus",
                        MinAmount = 2,
                        MaxAmount = 3,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:mushroom:boletus",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 10
                    }
                ]
            })
        });
        
        // The second boletus form is a copy of boletus_1 except for StageCount 1 and its own Id
        // and DisplayId. Nothing here ties the two entries together, so a change to boletus times
        // or yields has to be made in both.
        Crops.Add(new CropData
        {
            Id = "crop:mushroom_boletus_2",
            DisplayId = "crop_display:mushroom_boletus_2",
            DryGrowthTime = TimeSpan.FromMinutes(80),
            WetGrowthTime = TimeSpan.FromMinutes(40),
            AllowedBiomeCategories = ["forest", "swamp"],
            CropType = CropType.Mushroom,
            StageCount = 1,
            
            DropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Same cultivated layout as boletus_1: one food, one sure seed and an
                        // extra seed at chance 25.
                        ItemId = "food:mushroom:boletus",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:mushroom:boletus",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:mushroom:boletus",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 25
                    }
                ]
            }),
            
            WildDropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Same wild layout as boletus_1: 2 to 3 food at chance 100 and a single
                        // seed at chance 10.
                        ItemId = "food:mushroom:boletus",
                        MinAmount = 2,
                        MaxAmount = 3,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:mushroom:boletus",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 10
                    }
                ]
            })
        });
        
        
        // The amanita pair follows the boletus pattern, with StageCount 2 here and 1 in amanita_2.
        // Its Id and seed ids say amanita, but the food it gives is "food:mushroom:poison", so a
        // search for the species name alone does not find that item.
        Crops.Add(new CropData
        {
            Id = "crop:mushroom_amanita_1",
            DisplayId = "crop_display:mushroom_amanita_1",
            DryGrowthTime = TimeSpan.FromMinutes(80),
            WetGrowthTime = TimeSpan.FromMinutes(40),
            AllowedBiomeCategories = ["forest", "swamp"],
            CropType = CropType.Mushroom,
            StageCount = 2,
            
            DropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Yields one "food:mushroom:poison" and one "seed:mushroom:amanita" at
                        // chance 100, plus a further seed at chance 25. The food and seed ids name
                        // different things, so each must be matched by its own exact string.
                        ItemId = "food:mushroom:poison",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:mushroom:amanita",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:mushroom:amanita",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 25
                    }
                ]
            }),
            
            WildDropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Wild amanita yields 2 to 3 "food:mushroom:poison" at chance 100, and a
                        // single "seed:mushroom:amanita" only at chance 10.
                        ItemId = "food:mushroom:poison",
                        MinAmount = 2,
                        MaxAmount = 3,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:mushroom:amanita",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 10
                    }
                ]
            })
        });
        
        // StageCount 1 form of amanita. Everything but the ids matches amanita_1, so the two
        // entries must be edited together to stay a matching pair.
        Crops.Add(new CropData
        {
            Id = "crop:mushroom_amanita_2",
            DisplayId = "crop_display:mushroom_amanita_2",
            DryGrowthTime = TimeSpan.FromMinutes(80),
            WetGrowthTime = TimeSpan.FromMinutes(40),
            AllowedBiomeCategories = ["forest", "swamp"],
            CropType = CropType.Mushroom,
            StageCount = 1,
            
            DropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Cultivated table identical to amanita_1's: one food, a sure seed, and an
                        // extra seed at chance 25.
                        ItemId = "food:mushroom:poison",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:mushroom:amanita",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:mushroom:amanita",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 25
                    }
                ]
            }),
            
            WildDropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Wild table identical to amanita_1's: 2 to 3 poison mushrooms and a seed
                        // at chance 10.
                        ItemId = "food:mushroom:poison",
                        MinAmount = 2,
                        MaxAmount = 3,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:mushroom:amanita",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 10
                    }
                ]
            })
        });
        
        // The chanterelle pair is built like boletus, with StageCount 2 here and 1 in
        // chanterelle_2, 80 dry and 40 wet minutes, and forest or swamp. Unlike amanita, its food
        // and seed ids both carry the species name.
        Crops.Add(new CropData
        {
            Id = "crop:mushroom_chanterelle_1",
            DisplayId = "crop_display:mushroom_chanterelle_1",
            DryGrowthTime = TimeSpan.FromMinutes(80),
            WetGrowthTime = TimeSpan.FromMinutes(40),
            AllowedBiomeCategories = ["forest", "swamp"],
            CropType = CropType.Mushroom,
            StageCount = 2,
            
            DropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // One "food:mushroom:chanterelle", one sure seed and an extra seed at
                        // chance 25. All six mushroom entries use this cultivated layout.
                        ItemId = "food:mushroom:chanterelle",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:mushroom:chanterelle",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:mushroom:chanterelle",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 25
                    }
                ]
            }),
            
            WildDropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // All six mushroom entries share this wild layout: 2 to 3 food at chance
                        // 100 and one seed at chance 10.
                        ItemId = "food:mushroom:chanterelle",
                        MinAmount = 2,
                        MaxAmount = 3,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:mushroom:chanterelle",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 10
                    }
                ]
            })
        });
        
        // StageCount 1 form of chanterelle, otherwise a copy of chanterelle_1, ids aside.
        Crops.Add(new CropData
        {
            Id = "crop:mushroom_chanterelle_2",
            DisplayId = "crop_display:mushroom_chanterelle_2",
            DryGrowthTime = TimeSpan.FromMinutes(80),
            WetGrowthTime = TimeSpan.FromMinutes(40),
            AllowedBiomeCategories = ["forest", "swamp"],
            CropType = CropType.Mushroom,
            StageCount = 1,
            
            DropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Same cultivated table as chanterelle_1.
                        ItemId = "food:mushroom:chanterelle",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:mushroom:chanterelle",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:mushroom:chanterelle",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 25
                    }
                ]
            }),
            
            WildDropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Same wild table as chanterelle_1.
                        ItemId = "food:mushroom:chanterelle",
                        MinAmount = 2,
                        MaxAmount = 3,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:mushroom:chanterelle",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 10
                    }
                ]
            })
        });
        
        // Ember orchid is one of the two Flower entries, with flax, and one of the two
        // volcanic-only crops, with pepper. It takes 60 dry against 40 wet minutes over 6 stages,
        // so watering saves a third of the time, 20 minutes.
        Crops.Add(new CropData
        {
            Id = "crop:ember_orchid",
            DisplayId = "crop_display:ember_orchid",
            DryGrowthTime = TimeSpan.FromMinutes(60),
            WetGrowthTime = TimeSpan.FromMinutes(40),
            AllowedBiomeCategories = ["volcanic"],
            CropType = CropType.Flower,
            StageCount = 6,
            
            DropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Cultivated harvest gives one "material:ember_orchid" and one
                        // "seed:ember_orchid" at chance 100, plus an extra seed at chance 4. That
                        // 4 is the lowest chance used anywhere in this method, shared with mint
                        // and bay leaf.
                        ItemId = "material:ember_orchid",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:ember_orchid",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:ember_orchid",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 4
                    }
                ]
            }),
            
            WildDropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // The wild plant gives the same single material but no sure seed:
                        // "seed:ember_orchid" comes only at chance 20.
                        ItemId = "material:ember_orchid",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:ember_orchid",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 20
                    }
                ]
            })
        });
        
        // Mint's Id "crop:herb:mint" has a herb segment, as does its material
        // "material:herb:mint", but its DisplayId "crop_display:mint" and seed "seed:mint" do not.
        // None of these strings is built from another, so each must be used exactly as written.
        // Times match ember orchid: 60 dry against 40 wet over 6 stages.
        Crops.Add(new CropData
        {
            Id = "crop:herb:mint",
            DisplayId = "crop_display:mint",
            DryGrowthTime = TimeSpan.FromMinutes(60),
            WetGrowthTime = TimeSpan.FromMinutes(40),
            AllowedBiomeCategories = ["plains", "forest", "swamp"],
            CropType = CropType.Plant,
            StageCount = 6,
            
            DropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Cultivated mint follows the ember orchid layout: one material, a sure
                        // seed, and an extra seed at chance 4.
                        ItemId = "material:herb:mint",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:mint",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:mint",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 4
                    }
                ]
            }),
            
            WildDropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Wild mint gives 2 to 3 "material:herb:mint" at chance 100, and a seed
                        // only at chance 15.
                        ItemId = "material:herb:mint",
                        MinAmount = 2,
                        MaxAmount = 3,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:mint",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 15
                    }
                ]
            })
        });
        
        // Bay leaf repeats mint's id pattern, its times and its stage count, with Id
        // "crop:herb:bay_leaf", DisplayId "crop_display:bay_leaf" and seed "seed:bay_leaf". It
        // leaves out forest from its biome categories, allowing only plains and swamp.
        Crops.Add(new CropData
        {
            Id = "crop:herb:bay_leaf",
            DisplayId = "crop_display:bay_leaf",
            DryGrowthTime = TimeSpan.FromMinutes(60),
            WetGrowthTime = TimeSpan.FromMinutes(40),
            AllowedBiomeCategories = ["plains", "swamp"],
            CropType = CropType.Plant,
            StageCount = 6,
            
            DropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // One "material:herb:bay_leaf", a sure "seed:bay_leaf" and an extra seed
                        // at chance 4, as for mint.
                        ItemId = "material:herb:bay_leaf",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:bay_leaf",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:bay_leaf",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 4
                    }
                ]
            }),
            
            WildDropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Wild bay leaf gives 2 to 3 material at chance 100 and a seed at chance
                        // 15, matching mint's wild table.
                        ItemId = "material:herb:bay_leaf",
                        MinAmount = 2,
                        MaxAmount = 3,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:bay_leaf",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 15
                    }
                ]
            })
        });
        
        // Generic sapling with no drop tables. On completion it spawns TreeEntityGuid at offset
        // (8,8,0) and the tile takes StructureType.Hole. All five sapling entries share 120
        // dry and 60 wet minutes, that offset and CanPlantOnAnyKindOfDirt.
        Crops.Add(new CropData
        {
            Id = "crop:tree",
            DisplayId = "crop_display:tree",
            DryGrowthTime = TimeSpan.FromMinutes(120),
            WetGrowthTime = TimeSpan.FromMinutes(60),
            AllowedBiomeCategories = ["forest", "swamp","plains"],
            CropType = CropType.Tree,
            StageCount = 5,

            SpawnEntityOnComplete = true,
            SpawnedEntity = EntityIds.TreeEntityGuid,
            EntitySpawnOffset = new Vector3(8,8,0),

            CanPlantOnAnyKindOfDirt = true,
            SetStructureTypeOnComplete = StructureType.Hole,
        });
        // The apple sapling grows only in "forest" and spawns AppleTreeEntityGuid. Its CropType is
        // FruitTree, where the generic sapling above is a Tree. Five stages over 60 wet minutes
        // average 12 minutes each, or 24 when dry.
        Crops.Add(new CropData
        {
            Id = "crop:tree:apple",
            DisplayId = "crop_display:tree:apple",
            
            DryGrowthTime = TimeSpan.FromMinutes(120),
            WetGrowthTime = TimeSpan.FromMinutes(60),
            
            AllowedBiomeCategories = ["forest"],
            CropType = CropType.FruitTree,
            StageCount = 5,
            
            SpawnEntityOnComplete = true,
            SpawnedEntity = EntityIds.AppleTreeEntityGuid,
            EntitySpawnOffset = new Vector3(8,8,0),

            CanPlantOnAnyKindOfDirt = true,
            SetStructureTypeOnComplete = StructureType.Hole,
        });
        // The apricot sapling is desert-only and spawns ApricotTreeEntityGuid, as a FruitTree with
        // StageCount 5 like apple.
        Crops.Add(new CropData
        {
            Id = "crop:tree:apricot",
            DisplayId = "crop_display:tree:apricot",
            DryGrowthTime = TimeSpan.FromMinutes(120),
            WetGrowthTime = TimeSpan.FromMinutes(60),
            AllowedBiomeCategories = ["desert"],
            CropType = CropType.FruitTree,
            StageCount = 5,
            
            SpawnEntityOnComplete = true,
            SpawnedEntity = EntityIds.ApricotTreeEntityGuid,
            EntitySpawnOffset = new Vector3(8,8,0),

            CanPlantOnAnyKindOfDirt = true,
            SetStructureTypeOnComplete = StructureType.Hole,
        });
        // The palm sapling is desert-only and is a Tree rather than a FruitTree. It is the only
        // sapling with StageCount 6, so at 60 wet minutes its stages average 10 minutes, against
        // 12 for the five-stage saplings.
        Crops.Add(new CropData
        {
            Id = "crop:tree:palm",
            DisplayId = "crop_display:tree:palm",
            DryGrowthTime = TimeSpan.FromMinutes(120),
            WetGrowthTime = TimeSpan.FromMinutes(60),
            AllowedBiomeCategories = ["desert"],
            CropType = CropType.Tree,
            
            StageCount = 6,
            
            SpawnEntityOnComplete = true,
            SpawnedEntity = EntityIds.PalmTreeEntityGuid,
            EntitySpawnOffset = new Vector3(8,8,0),

            CanPlantOnAnyKindOfDirt = true,
            SetStructureTypeOnComplete = StructureType.Hole,
        });
        // The pine sapling allows plains, forest and swamp, the same set as the generic tree, and
        // spawns PineTreeEntityGuid. Its CropType is FruitTree, so any check on CropType groups it
        // with apple and apricot rather than with the generic tree and palm.
        Crops.Add(new CropData
        {
            Id = "crop:tree:pine",
            DisplayId = "crop_display:tree:pine",
            DryGrowthTime = TimeSpan.FromMinutes(120),
            WetGrowthTime = TimeSpan.FromMinutes(60),
            AllowedBiomeCategories = ["plains","forest", "swamp"],
            CropType = CropType.FruitTree,
            StageCount = 5,
            
            SpawnEntityOnComplete = true,
            SpawnedEntity = EntityIds.PineTreeEntityGuid,
            EntitySpawnOffset = new Vector3(8,8,0),

            CanPlantOnAnyKindOfDirt = true,
            SetStructureTypeOnComplete = StructureType.Hole,
        });
        // Aloe vera is desert-only, with 60 dry against 40 wet minutes. Its 5 stages are the
        // fewest among non-sapling crops apart from the mushrooms, averaging 8 wet minutes each.
        Crops.Add(new CropData
        {
            Id = "crop:aloe_vera",
            DisplayId = "crop_display:aloe_vera",
            DryGrowthTime = TimeSpan.FromMinutes(60),
            WetGrowthTime = TimeSpan.FromMinutes(40),
            AllowedBiomeCategories = ["desert"],
            CropType = CropType.Plant,
            StageCount = 5,
            
            DropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Cultivated aloe lists only two entries: 1 to 2 "material:aloe_vera" and
                        // one sure "seed:aloe_vera". It has no second, lower-chance seed entry
                        // like the one wheat and cabbage carry.
                        ItemId = "material:aloe_vera",
                        MinAmount = 1,
                        MaxAmount = 2,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:aloe_vera",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                ]
            }),
            
            WildDropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Wild aloe gives one material at chance 100, and a seed only at chance
                        // 20.
                        ItemId = "material:aloe_vera",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:aloe_vera",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 20
                    }
                ]
            })
        });

        // Three berry bushes follow with the same settings apart from ids: 100 dry and 60 wet
        // minutes, 6 stages, plains, swamp or forest, CropType Plant, and AllowRepeatableHarvest.
        // Here the food id spells "white_currant" with an underscore, while the crop, display and
        // seed ids spell "whitecurrant", so the item ids have to be copied exactly rather than
        // derived from the crop name.
        Crops.Add(new CropData
        {
            Id = "crop:berry:whitecurrant",
            DisplayId = "crop_display:berry:whitecurrant",
            DryGrowthTime = TimeSpan.FromMinutes(100),
            WetGrowthTime = TimeSpan.FromMinutes(60),
            StageCount = 6,
            AllowedBiomeCategories = ["plains", "swamp", "forest"],
            CropType = CropType.Plant,
            AllowRepeatableHarvest = true,
            
            DropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Cultivated berries give 1 to 2 food at chance 100, then two seed
                        // entries: one ranging 0 to 1 at chance 33 and one single seed at chance
                        // 10. Neither seed entry is sure, so a harvest can give no seed at all.
                        ItemId = "food:berry:white_currant",
                        MinAmount = 1,
                        MaxAmount = 2,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:berry:whitecurrant",
                        MinAmount = 0,
                        MaxAmount = 1,
                        SpawnChance = 33
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:berry:whitecurrant",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 10
                    }
                ]
            }),
            
            WildDropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Wild bushes give 3 to 4 berries, the highest minimum food yield in this
                        // method, and a single seed only at chance 10.
                        ItemId = "food:berry:white_currant",
                        MinAmount = 3,
                        MaxAmount = 4,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:berry:whitecurrant",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 10
                    },
                ]
            })
        });
        
        // Red currant repeats white currant's settings and tables with its own ids. Its food id
        // again differs in spelling from the others, "red_currant" against "redcurrant".
        Crops.Add(new CropData
        {
            Id = "crop:berry:redcurrant",
            DisplayId = "crop_display:berry:redcurrant",
            DryGrowthTime = TimeSpan.FromMinutes(100),
            WetGrowthTime = TimeSpan.FromMinutes(60),
            StageCount = 6,
            AllowedBiomeCategories = ["plains", "swamp", "forest"],
            CropType = CropType.Plant,
            AllowRepeatableHarvest = true,
            
            DropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Same layout as white currant: 1 to 2 "food:berry:red_currant", a 0 to 1
                        // seed at chance 33, and a single seed at chance 10.
                        ItemId = "food:berry:red_currant",
                        MinAmount = 1,
                        MaxAmount = 2,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:berry:redcurrant",
                        MinAmount = 0,
                        MaxAmount = 1,
                        SpawnChance = 33
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:berry:redcurrant",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 10
                    }
                ]
            }),
            
            WildDropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Wild table as for white currant: 3 to 4 berries at chance 100 and a seed
                        // at chance 10.
                        ItemId = "food:berry:red_currant",
                        MinAmount = 3,
                        MaxAmount = 4,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:berry:redcurrant",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 10
                    },
                ]
            })
        });
        
        // Blackberry uses the same settings as the two currants. All its ids spell the berry the
        // same way, "blackberry".
        Crops.Add(new CropData
        {
            Id = "crop:berry:blackberry",
            DisplayId = "crop_display:berry:blackberry",
            DryGrowthTime = TimeSpan.FromMinutes(100),
            WetGrowthTime = TimeSpan.FromMinutes(60),
            StageCount = 6,
            AllowedBiomeCategories = ["plains", "swamp", "forest"],
            CropType = CropType.Plant,
            AllowRepeatableHarvest = true,
            
            DropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Same cultivated layout as the currants, with "food:berry:blackberry" and
                        // "seed:berry:blackberry".
                        ItemId = "food:berry:blackberry",
                        MinAmount = 1,
                        MaxAmount = 2,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:berry:blackberry",
                        MinAmount = 0,
                        MaxAmount = 1,
                        SpawnChance = 33
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:berry:blackberry",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 10
                    }
                ]
            }),
            
            WildDropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Same wild layout as the currants: 3 to 4 food at chance 100, and a seed
                        // at chance 10.
                        ItemId = "food:berry:blackberry",
                        MinAmount = 3,
                        MaxAmount = 4,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:berry:blackberry",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 10
                    },
                ]
            })
        });

        // Flax is a desert-only Flower taking 100 dry against 60 wet minutes over 6 stages. Its Id
        // names the plant, but the material it yields is "material:linen", while the seed stays
        // "seed:flax".
        Crops.Add(new CropData
        {
            Id = "crop:flax",
            DisplayId = "crop_display:flax",
            DryGrowthTime = TimeSpan.FromMinutes(100),
            WetGrowthTime = TimeSpan.FromMinutes(60),
            StageCount = 6,
            AllowedBiomeCategories = ["desert"],
            CropType = CropType.Flower,
            
            DropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Flax, pepper and coriander share this four-entry cultivated layout: 1 to
                        // 2 of the material at chance 100 plus one more at 33, then a sure seed
                        // plus one more at 8. Splitting both material and seed into two entries
                        // gives each extra unit its own chance.
                        ItemId = "material:linen",
                        MinAmount = 1,
                        MaxAmount = 2,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "material:linen",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 33
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:flax",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:flax",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 8
                    },
                    
                ]
            }),
            
            WildDropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Wild flax gives 2 to 4 "material:linen" at chance 100, with no second
                        // material entry, and a seed at chance 33.
                        ItemId = "material:linen",
                        MinAmount = 2,
                        MaxAmount = 4,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:flax",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 33
                    },
                ]
            })
        });
        
        // Pepper and coriander are the slowest crops when wet, 90 minutes against 120 dry.
        // Watering saves them 30 minutes, a quarter, which is the smallest saving in this method
        // as a share of dry time. Pepper grows only in "volcanic".
        Crops.Add(new CropData
        {
            Id = "crop:pepper",
            DisplayId = "crop_display:pepper",
            DryGrowthTime = TimeSpan.FromMinutes(120),
            WetGrowthTime = TimeSpan.FromMinutes(90),
            StageCount = 6,
            AllowedBiomeCategories = ["volcanic"],
            CropType = CropType.Plant,
            
            DropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Same four-entry layout as flax, with "material:herb:pepper" and
                        // "seed:pepper".
                        ItemId = "material:herb:pepper",
                        MinAmount = 1,
                        MaxAmount = 2,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "material:herb:pepper",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 33
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:pepper",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:pepper",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 8
                    },
                    
                ]
            }),
            
            WildDropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Wild pepper gives 2 to 3 material and a seed at chance 100. Like wild
                        // wheat and coriander, its wild table has a seed entry at chance 100.
                        ItemId = "material:herb:pepper",
                        MinAmount = 2,
                        MaxAmount = 3,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:pepper",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                ]
            })
        });
        
        // Coriander repeats pepper's 120 dry and 90 wet minutes and its 6 stages, but grows only
        // in "desert".
        Crops.Add(new CropData
        {
            Id = "crop:coriander",
            DisplayId = "crop_display:coriander",
            DryGrowthTime = TimeSpan.FromMinutes(120),
            WetGrowthTime = TimeSpan.FromMinutes(90),
            StageCount = 6,
            AllowedBiomeCategories = ["desert"],
            CropType = CropType.Plant,
            
            DropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Same four-entry cultivated layout as flax and pepper, with
                        // "material:herb:coriander" and "seed:coriander".
                        ItemId = "material:herb:coriander",
                        MinAmount = 1,
                        MaxAmount = 2,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "material:herb:coriander",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 33
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:coriander",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:coriander",
                        MinAmount = 1,
                        MaxAmount = 1,
                        SpawnChance = 8
                    },
                    
                ]
            }),
            
            WildDropTable = DropTableSystem.FromDropTableModel(new DropTableModel()
            {
                DropTableItemSpawns =
                [
                    new DropTableItemSpawnModel
                    {
                        // Wild coriander is the only table here with a seed MinAmount above 1: 2
                        // to 3 "seed:coriander" at chance 100, next to 2 to 3 material.
                        ItemId = "material:herb:coriander",
                        MinAmount = 2,
                        MaxAmount = 3,
                        SpawnChance = 100
                    },
                    new DropTableItemSpawnModel
                    {
                        ItemId = "seed:coriander",
                        MinAmount = 2,
                        MaxAmount = 3,
                        SpawnChance = 100
                    },
                ]
            })
        });
    }
}
