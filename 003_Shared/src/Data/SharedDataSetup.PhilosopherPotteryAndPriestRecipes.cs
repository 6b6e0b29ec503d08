/*
 * Builds the recipe lists for the philosopher, pottery and priest by appending WorkRecipeModel
 * entries to lists the caller passes in. Each of the three static methods only calls Add on its
 * own list, so they share no state, can run in any order, and leave entries in the list in the
 * order written here. Philosopher recipes turn research papers into reward unlocks or items and
 * craft scrolls; pottery recipes spend clay, and sometimes items, with an active fuel source; the
 * one priest recipe has no ingredients and a scripted output. Calling a method twice on the same
 * list adds every recipe again, because List.Add does not check for duplicate Ids.
 */
using Shared.Data.DataModels;
using Shared.Models.Items;
using Shared.Text;

namespace Shared.Data;

public partial class SharedDataSetup
{
    /// <summary>
    /// Appends fifteen recipes in the Research region and four in the Magic region to the given
    /// list. A null list throws on the first Add, before anything is appended. Every recipe here
    /// sets an Id, ingredients or none, a level, progress, experience and an Output, but only the
    /// Research ones set Name and Icon.
    /// </summary>
    public static void SetupPhilosopherRecipes(List<WorkRecipeModel> philosopherRecipes)
    {
        #region Research

        // This is the only recipe in the method with no ingredients, and it is the one that makes
        // material:research_paper, which the other Research recipes consume. It yields 2 papers
        // per completion of 400 progress and is preselected as repeatable. For example, the 40
        // papers for Trading Post - Level 3 take 40 / 2 = 20 completions, which is 8000 progress.
        philosopherRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:research:papers",
            LevelRequirement = 1,
            Name = "Research",
            Description = "Order the philosopher to pore over their reasearch.",
            Icon = "research_paper",
            RequiredProgress = 400,
            Experience = 20,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.Item,
                Amount = 2,
                CraftedId = "material:research_paper"
            },
            DefaultRepeatableSelected = true
        });
        // The paper cost comes from baseExp and the experience from StandardConstructionProgress,
        // both shared members rather than literals. Six unlock recipes in this method use the same
        // pair, so changing either one changes all six. A RewardUnlock output sets no Amount, only
        // the reward id in CraftedId.
        philosopherRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:research:sculptor:0",
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "material:research_paper", Amount = baseExp }
            },
            LevelRequirement = 1,
            Name = "Sculptor",
            Icon = "sculptor",
            RequiredProgress = 200,
            Experience = StandardConstructionProgress,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.RewardUnlock,
                CraftedId = $"reward:sculptor:0"
            }
        });
        // The unlocks priced with literals cost 20 papers and give 60 experience. Trading Post -
        // Level 3 doubles both, to 40 and 120.
        philosopherRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:research:concrete_mixer",
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "material:research_paper", Amount = 20 }
            },
            LevelRequirement = 1,
            Name = "Concrete Mixer",
            Icon = "concrete_mixer",
            RequiredProgress = 200,
            Experience = 60,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.RewardUnlock,
                CraftedId = $"reward:concrete_mixer"
            }
        });
        // The paper cost here comes from baseVal, not baseExp. It therefore moves independently of
        // the other recipes that use the shared constants, even though its experience still
        // follows StandardConstructionProgress.
        philosopherRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:research:trading_post:0",
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "material:research_paper", Amount = baseVal }
            },
            LevelRequirement = 1,
            Name = "Trading Post",
            Icon = "trading_post",
            RequiredProgress = 200,
            Experience = StandardConstructionProgress,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.RewardUnlock,
                CraftedId = $"reward:trading_post:0"
            }
        });
        philosopherRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:research:concrete_road_upgrade",
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "material:research_paper", Amount = baseExp },
            },
            LevelRequirement = 1,
            Name = "Concrete Roads",
            Icon = "concrete_road",
            RequiredProgress = 200,
            Experience = StandardConstructionProgress,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.RewardUnlock,
                CraftedId = $"reward:concrete_road_upgrade"
            }
        });
        philosopherRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:research:concrete_wall",
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "material:research_paper", Amount = 20 },
            },
            LevelRequirement = 1,
            Name = "Concrete Walls",
            Icon = "wall_concrete",
            RequiredProgress = 150,
            Experience = 60,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.RewardUnlock,
                CraftedId = $"reward:concrete_wall"
            }
        });
        // Leveled unlocks carry a zero-based index in both the Id and the reward CraftedId, and
        // the displayed level is one higher. Here :2 is shown as Level 3, and trading_post:0 is
        // the unnumbered base Trading Post. When adding a level, keep the two suffixes equal and
        // the name one above them.
        philosopherRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:research:material_storage:2",
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "material:research_paper", Amount = baseExp }
            },
            LevelRequirement = 1,
            Name = "Material Storage - Level 3",
            Icon = "material_storage",
            RequiredProgress = 200,
            Experience = StandardConstructionProgress,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.RewardUnlock,
                CraftedId = $"reward:material_storage:2"
            }
        });
        philosopherRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:research:trading_post:1",
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "material:research_paper", Amount = baseExp }
            },
            LevelRequirement = 1,
            Name = "Trading Post - Level 2",
            Icon = "trading_post",
            RequiredProgress = 200,
            Experience = StandardConstructionProgress,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.RewardUnlock,
                CraftedId = $"reward:trading_post:1"
            }
        });
        philosopherRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:research:player_house:2",
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "material:research_paper", Amount = 20 }
            },
            LevelRequirement = 1,
            Name = "Empty House - Level 3",
            Icon = "player_house",
            RequiredProgress = 150,
            Experience = 60,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.RewardUnlock,
                CraftedId = $"reward:player_house:2"
            }
        });
        philosopherRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:research:dolium_mead",
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "material:research_paper", Amount = 20 },
            },
            LevelRequirement = 1,
            Name = "Mead Dolium",
            Icon = "dolium_mead",
            RequiredProgress = 150,
            Experience = 60,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.RewardUnlock,
                CraftedId = $"reward:dolium_mead"
            }
        });
        philosopherRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:research:carpenter:3",
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "material:research_paper", Amount = 20 },
            },
            LevelRequirement = 1,
            Name = "Carpenter's Workshop - Level 4",
            Icon = "carpenter",
            RequiredProgress = 150,
            Experience = 60,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.RewardUnlock,
                CraftedId = $"reward:carpenter:3"
            }
        });
        philosopherRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:research:material_storage:3",
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "material:research_paper", Amount = baseExp }
            },
            LevelRequirement = 1,
            Name = "Material Storage - Level 4",
            Icon = "material_storage",
            RequiredProgress = 200,
            Experience = StandardConstructionProgress,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.RewardUnlock,
                CraftedId = $"reward:material_storage:3"
            }
        });
        philosopherRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:research:player_house:3",
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "material:research_paper", Amount = baseExp }
            },
            LevelRequirement = 1,
            Name = "Empty House - Level 4",
            Icon = "player_house",
            RequiredProgress = 150,
            Experience = StandardConstructionProgress,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.RewardUnlock,
                CraftedId = $"reward:player_house:3"
            }
        });
        // This is the costliest research: 40 papers and 120 experience, twice the 20 papers and 60
        // experience of the other literal-priced unlocks. It keeps the same 200 required progress.
        philosopherRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:research:trading_post:2",
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "material:research_paper", Amount = 40 }
            },
            LevelRequirement = 1,
            Name = "Trading Post - Level 3",
            Icon = "trading_post",
            RequiredProgress = 200,
            Experience = 120,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.RewardUnlock,
                CraftedId = $"reward:trading_post:2"
            }
        });
        // This recipe sits in the Research region but outputs an item, not a reward unlock. It is
        // also the only one here that needs a second ingredient, 2 linen, besides 20 research
        // papers. Its Id does not use the recipe:research: prefix, and its Name, Description and
        // CraftedId each use their own wording, so look it up by the exact Id.
        philosopherRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:liber_vitae",
            Description = "'The scroll of life' contains the blessings required to close the wounds of you and your allies.",
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "material:research_paper", Amount = 20 },
                new() { ItemId = "material:linen", Amount = 2 }
            },
            LevelRequirement = 1,
            Name = "Volumen Vitae",
            Icon = "scroll:white",
            RequiredProgress = 200,
            Experience = 40,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.Item,
                CraftedId = $"weapon:healing:scroll",
                Amount = 1
            },
        });
        #endregion

        #region Magic

        // None of the Magic recipes set Name, Description or Icon. Each yields one scroll over 60
        // progress. This one consumes 2 ember cloth and 1 iron needle and is open from level 1.
        philosopherRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:scroll:ember",
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "material:ember_cloth", Amount = 2 },
                new() { ItemId = "material:iron_needle", Amount = 1 }
            },
            LevelRequirement = 1,
            RequiredProgress = 60,
            Experience = 24,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:ember_hemp:scroll"
            }
        });

        // This recipe takes 2 weapon:linen:scroll as an ingredient, so one scroll has to be
        // crafted before another can be made. It is locked until level 4 and also needs cyclops
        // materials: 2 shards and 1 nail.
        philosopherRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:tectonic_scroll",       
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "weapon:linen:scroll", Amount = 2 },
                new() { ItemId = "material:cyclops_shard", Amount = 2 },
                new() { ItemId = "material:cyclops_nail", Amount = 1 }
            },
            LevelRequirement = 4,
            RequiredProgress = 60,
            Experience = 23,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:tectonic:scroll"
            }
        });

        // Mirage also spends a linen scroll, only 1 here, with 4 aloe vera. Unlike tectonic, it is
        // available from level 1.
        philosopherRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:scroll:mirage",
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "material:aloe_vera", Amount = 4 },
                new() { ItemId = "weapon:linen:scroll", Amount = 1 }
            },
            LevelRequirement = 1,
            RequiredProgress = 60,
            Experience = 19,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:mirage:scroll"
            }
        });

        // This is the highest-level scroll in the method, at level 5. It pairs 4 ethereal material
        // with a silver needle, where the ember scroll uses an iron needle.
        philosopherRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:scroll:ethereal",
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "material:ethereal", Amount = 4 },
                new() { ItemId = "material:silver_needle", Amount = 1 }
            },
            LevelRequirement = 5,
            RequiredProgress = 60,
            Experience = 32,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:ethereal:scroll"
            }
        });
        #endregion
    }

    /// <summary>
    /// Appends seven pottery recipes. Every one of them requires an active fuel source and charges
    /// clay through ResourceAmounts, which is keyed by ResourceId and kept apart from the
    /// ItemIngredients that only some of them add. A null list throws on the first Add.
    /// </summary>
    public static void SetupPotteryRecipes(List<WorkRecipeModel> PotteryRecipes)
    {
        #region Setup Recipes

        // One clay makes 5 material:empty_pot over 40 progress. The small pot below makes the same
        // 5 per clay in only 10 progress but gives a third of the experience. Note that only this
        // output uses the material: prefix, while the others are placeable: ids.
        PotteryRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:pot:empty",
            FuelSourceRequirements = new FuelSourceRequirements { Active = true },
            ResourceAmounts =
            [
                new ResourceAmount() { ResourceId = "resource:clay", Amount = 1 }
            ],
            LevelRequirement = 1,
            RequiredProgress = 40,
            Experience = 30,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.Item,
                Amount = 5,
                CraftedId = "material:empty_pot"
            }
        });

        PotteryRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:pot:small",
            FuelSourceRequirements = new FuelSourceRequirements { Active = true },
            ResourceAmounts =
            [
                new ResourceAmount() { ResourceId = "resource:clay", Amount = 1 }
            ],
            LevelRequirement = 1,
            RequiredProgress = 10,
            Experience = 10,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.Item,
                Amount = 5,
                CraftedId = "placeable:pot:small"
            }
        });

        // The massive pot costs 2 clay for a single pot and needs 400 progress, ten times the
        // empty pot's 40. It also gives the most experience of the pottery recipes, 80.
        PotteryRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:pot:massive",
            FuelSourceRequirements = new FuelSourceRequirements { Active = true },
            ResourceAmounts =
            [
                new ResourceAmount() { ResourceId = "resource:clay", Amount = 2 }
            ],
            LevelRequirement = 1,
            RequiredProgress = 400,
            Experience = 80,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "placeable:pot:massive"
            }
        });

        // The explosive and incendiary pots are the only pottery recipes locked to level 6, and
        // both need an ember orchid. Besides the clay, they differ only in their second
        // ingredient, 2 coal or 2 olive oil, and in their experience, 30 or 40.
        PotteryRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:pot:explosive",
            FuelSourceRequirements = new FuelSourceRequirements { Active = true },
            ResourceAmounts =
            [
                new ResourceAmount() { ResourceId = "resource:clay", Amount = 1 }
            ],
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "material:coal", Amount = 2 },
                new() { ItemId = "material:ember_orchid", Amount = 1 }
            },
            LevelRequirement = 6,
            RequiredProgress = 40,
            Experience = 30,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "placeable:explosive_pot"
            }
        });

        PotteryRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:pot:incendiary",
            FuelSourceRequirements = new FuelSourceRequirements { Active = true },
            ResourceAmounts =
            [
                new ResourceAmount() { ResourceId = "resource:clay", Amount = 1 }
            ],
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "material:olive_oil", Amount = 2 },
                new() { ItemId = "material:ember_orchid", Amount = 1 }
            },
            LevelRequirement = 6,
            RequiredProgress = 40,
            Experience = 40,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "placeable:incendiary_pot"
            }
        });

        // The lightning pot takes 2 clay plus a guardian's feather and a copper bar. It stays at
        // level 1 despite giving 50 experience, the highest among the 40-progress pots.
        PotteryRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:pot:lightning",
            FuelSourceRequirements = new FuelSourceRequirements { Active = true },
            ResourceAmounts =
            [
                new ResourceAmount() { ResourceId = "resource:clay", Amount = 2 }
            ],
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "material:guardians_feather", Amount = 1 },
                new() { ItemId = "material:copper_bar", Amount = 1 }
            },
            LevelRequirement = 1,
            RequiredProgress = 40,
            Experience = 50,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "placeable:lightning_pot"
            }
        });

        // The poison pot consumes a finished consumable:poison:major, so that item has to be
        // produced first. It also needs 5 poison glands along with the clay.
        PotteryRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:pot:poison",
            FuelSourceRequirements = new FuelSourceRequirements { Active = true },
            ResourceAmounts =
            [
                new ResourceAmount() { ResourceId = "resource:clay", Amount = 1 }
            ],
            ItemIngredients = new ItemAmount[]
            {
                new() { ItemId = "consumable:poison:major", Amount = 1 },
                new() { ItemId = "material:poison_gland", Amount = 5 }
            },
            LevelRequirement = 1,
            RequiredProgress = 40,
            Experience = 30,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "placeable:poison_pot"
            }
        });
        #endregion
    }

    /// <summary>
    /// Appends the single priest recipe to the given list. A null list throws on that Add.
    /// </summary>
    public static void SetupPriestRecipes(List<WorkRecipeModel> PriestRecipes)
    {
        // The ingredients are set to an empty array rather than left null, so the recipe lists no
        // item ingredients at all. It is the only recipe in this file whose Output uses
        // WorkOrderType.Scripted and sets no CraftedId. Its Amount is 1, and like the
        // research-paper recipe, it is preselected as repeatable.
        PriestRecipes.Add(new WorkRecipeModel
        {
            Id = "recipe:auto_offerings",
            ItemIngredients = System.Array.Empty<ItemAmount>(),
            LevelRequirement = 1,
            Name = "Perform offerings",
            Description = "The priest will offer any items in the Building Storage to the gods, increasing your worship and consuming the items.",
            RequiredProgress = 50,
            Experience = 5,
            DefaultRepeatableSelected = true,
            Output = new WorkOutputModel
            {
                Type = WorkOrderType.Scripted,
                Amount = 1
            }
        });
    }
}
