/*
 * Defines game data for the shared setup class: the rule that turns an item's listed price into a
 * sell price, the full list of work recipes that workers can be ordered to perform, and the node
 * type of the favour tree. SetupWorkRecipes creates one list and passes it to the profession
 * helpers in a fixed order, each of which appends its own recipes. It then adds gathering,
 * farming, milling, brewing and beehive recipes inline and hands the list back to the caller.
 * Gathering recipes of the same activity share one terrain-to-expertise map. CalculateSellPrice
 * reads only an item's Tradable price and stack size, keeps no state and can be called at any
 * time.
 */
using System;
using System.Collections.Generic;
using Shared;
using Shared.Data.DataModels;
using Shared.Messages;
using Shared.Models;
using Shared.Models.Construction;
using Shared.Models.Items;
using Shared.Models.Shops;
using Shared.Data;
using Microsoft.Xna.Framework;
using Shared.Text;
using System.Linq;
using DorleZa.Shared.Helpers;
using Shared.Aura.Args;
using Shared.Entity;
using Shared.Models.Spells;
using static Shared.Models.WorldTile;

namespace Shared.Data;

public partial class SharedDataSetup
{
    /// <summary>
    /// Shared empty aggregate handed out wherever a construction needs no materials, so callers can
    /// read it without a null check.
    /// </summary>
    private static readonly ConstructionMaterialsAggregate NoMaterialRequirement = new ConstructionMaterialsAggregate();
    
    

    /// <summary>
    /// Favour tree nodes keyed by favour id; filled elsewhere, only declared here.
    /// </summary>
    public static readonly Dictionary<string, FavourTreeData> FavourGrid = new Dictionary<string, FavourTreeData>();
    /// <summary>
    /// Ids of favour nodes in the first row of the grid, kept apart from the map so the starting
    /// row can be listed without a scan.
    /// </summary>
    public static readonly List<string> FavourGridFirstRow = new List<string>();

    /// <summary>
    /// Sell price is a quarter of the listed price, with a flat reduction for stackable items
    /// first.
    /// </summary>
    internal static float CalculateSellPrice(ItemData item)
    {
        // Items with no Tradable data cannot be sold, so they are worth nothing.
        if (item.Tradable == null)
            return 0f;

        // Past the guard Tradable is non-null, so both branches below can read its Price. Only
        // MaxStackSize decides the branch. Anything above 1 counts as stackable, while a value of
        // 1, 0 or below is treated as a single item and skips the flat reduction. The local is
        // assigned on every path before the division, so the compiler's definite assignment check
        // holds; a new branch that left it unset would stop the build.
        float price;
        // Stackable items lose 4 before the split but never drop below 0.5, so a price of 10 sells
        // for (10-4)/4 = 1.5 and a price of 3 sells for 0.5/4 = 0.125.
        if (item.MaxStackSize > 1)
            price = MathF.Max(item.Tradable.Price - 4f, 0.5f);
        else
            price = item.Tradable.Price;

        // Single items are split as listed, so a price of 10 sells for 2.5.
        price /= 4f;
        // The result is a raw float with no rounding, so callers get fractions such as 0.125 or
        // 1.5 and must round or format them themselves. Because of the 0.5 floor, every stackable
        // item listed at 4.5 or less sells for exactly 0.125. For example, a listed price of 2
        // gives max(-2, 0.5) = 0.5, then 0.5 / 4 = 0.125. A single item listed at 0 sells for 0,
        // the same as an item with no Tradable data.
        return price;
    }

    /// <summary>
    /// Builds the full recipe list: profession recipes from the other setup methods first, then the
    /// gathering, farming, milling and brewing recipes defined inline below.
    /// </summary>
    public static List<WorkRecipeModel> SetupWorkRecipes()
    {
        // All helpers append to this one list, so the order of calls sets the order of recipes in
        // it.
        var recipes = new List<WorkRecipeModel>();

        
        // The blacksmith helper runs first, so its recipes lead the returned list, and the inline
        // recipes added by AddRange below always come after every helper's output. The list is
        // passed by reference, so whatever each helper appends is seen by the next helper and by
        // the final return without any copying. If a helper ever uses the same id as an inline
        // recipe, the helper's entry sits earlier in the list.
        SetupBlacksmithRecipes(recipes);
        // Leatherworker recipes follow directly after the blacksmith ones. Each call only appends,
        // so swapping these two calls changes the relative position of the two groups in the list
        // and nothing about the recipes themselves.
        SetupLeatherworkerRecipes(recipes);
        // Carpenter recipes come next. The inline recipe:constructing entry below, with zero
        // required progress and a scripted output, is defined separately from whatever this helper
        // adds, so editing one does not change the other.
        SetupCarpenterRecipes(recipes);
        // Bakery recipes are appended after the carpenter ones. The flour recipes for the manual
        // and water mills are added later in the inline block, so in the list they sit after every
        // bakery entry.
        SetupBakeryRecipes(recipes);
        // Philosopher recipes follow the bakery ones. When this call runs, the list already holds
        // the entries of the four earlier professions.
        SetupPhilosopherRecipes(recipes);
        // Pottery recipes are appended next. Each dolium recipe below consumes one
        // material:empty_pot, and no inline recipe produces that item; it appears here only as an
        // ingredient.
        SetupPotteryRecipes(recipes);
        // Priest recipes are the last helper output. Everything after this call is the inline
        // block, so the priest entries end directly before the first lumbering recipe.
        SetupPriestRecipes(recipes);
        
        // Terrain name to expertise id dropped while mining. Forest, swamp and flat share the
        // plains expertise; a terrain with no key here gives no expertise.
        var miningExpertise = new Dictionary<string, string>
        {
            { "plains", "expertise:quarry:plains" },
            { "forest", "expertise:quarry:plains" },
            { "swamp", "expertise:quarry:plains" },
            { "flat", "expertise:quarry:plains" },
            { "desert", "expertise:quarry:desert" },
            { "volcanic", "expertise:quarry:volcano" },
            { "ghost_land", "expertise:quarry:ghosttown" }
        };
        
        // Same idea for lumbering, but desert has no entry, so lumbering there drops no expertise.
        var lumberingExpertise = new Dictionary<string, string>
        {
            { "plains", "expertise:lumberyard:plains" },
            { "forest", "expertise:lumberyard:plains" },
            { "swamp", "expertise:lumberyard:plains" },
            { "flat", "expertise:lumberyard:plains" },
            { "volcanic", "expertise:lumberyard:volcano" },
            { "ghost_land", "expertise:lumberyard:ghosttown" }
        };
        
        // Digging uses the same terrain set as mining, desert included.
        var diggingExpertise = new Dictionary<string, string>
        {
            { "plains", "expertise:digger:plains" },
            { "forest", "expertise:digger:plains" },
            { "swamp", "expertise:digger:plains" },
            { "flat", "expertise:digger:plains" },
            { "desert", "expertise:digger:desert" },
            { "volcanic", "expertise:digger:volcano" },
            { "ghost_land", "expertise:digger:ghosttown" }
        };
        
        // The three expertise maps are shared by reference between recipes, so changing one after
        // this point changes it for every recipe that uses it.
        recipes.AddRange([
            // Lumbering
            new WorkRecipeModel
            {
                // Ids must be unique; WorkRecipeDataBase.AddRecipes keeps the first and warns on a
                // repeat.
                Id = "recipe:lumbering",
                LevelRequirement = 1,
                Name = "Lumbering",
                Description = "Order the lumberjack to acquire lumber.",
                Icon = "wooden_log",
                RequiredProgress = 150f,
                Experience = 8,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Resource,
                    Amount = 1,
                    CraftedId = "resource:lumber"
                },
                DefaultRepeatableSelected = true,
                PossibleExpertiseDrop = lumberingExpertise
            },
            new WorkRecipeModel
            {
                Id = "recipe:lumbering:coal",
                LevelRequirement = 1,
                Name = "Ashen Lumbering",
                Description = "Order the lumberjack to acquire coal from the ashen trees.",
                Icon = "coal",
                RequiredProgress = 150f,
                Experience = 10,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Item,
                    Amount = 2,
                    CraftedId = "material:coal"
                },
                DefaultRepeatableSelected = true,
                PossibleExpertiseDrop = lumberingExpertise
            },
            
            // Constructing
            new WorkRecipeModel
            {
                Id = "recipe:constructing",
                LevelRequirement = 1,
                Name = "Constructing",
                Description = "Order the carpenter to build construction sites.",
                Icon = "saw",
                RequiredProgress = 0,
                Experience = 8,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Scripted,
                },
                DefaultRepeatableSelected = true
            },
            
            // Mining
            new WorkRecipeModel
            {
                Id = "recipe:mining:rocks",
                LevelRequirement = 1,
                Name = "Mine Stone",
                Description = "Order the miner to acquire stones.",
                Icon = "resource_stone",
                RequiredProgress = 100f,
                Experience = 10,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Resource,
                    Amount = 1,
                    CraftedId = "resource:stone"
                },
                DefaultRepeatableSelected = true,
                PossibleExpertiseDrop = miningExpertise
            },
            new WorkRecipeModel
            {
                Id = "recipe:mining:flint",
                LevelRequirement = 1,
                Name = "Mine Flint",
                Description = "Order the miner to acquire flint shards.",
                Icon = "flint_shard",
                RequiredProgress = 120f,
                Experience = 12,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Item,
                    Amount = 5,
                    CraftedId = "material:flint_shard"
                },
                DefaultRepeatableSelected = true,
                PossibleExpertiseDrop = miningExpertise
            },
            new WorkRecipeModel
            {
                Id = "recipe:mining:coal",
                LevelRequirement = 2,
                Name = "Mine Coal",
                Description = "Order the miner to acquire coal.",
                Icon = "coal",
                RequiredProgress = 150f,
                Experience = 20,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Item,
                    Amount = 2,
                    CraftedId = "material:coal"
                },
                DefaultRepeatableSelected = true,
                PossibleExpertiseDrop = miningExpertise
            },
            new WorkRecipeModel
            {
                Id = "recipe:mining:copper",
                LevelRequirement = 2,
                Name = "Mine Copper",
                Description = "Order the miner to acquire copper ore.",
                Icon = "copper_bar",
                RequiredProgress = 240f,
                Experience = 24,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Item,
                    Amount = 1,
                    CraftedId = "material:copper_bar"
                },
                DefaultRepeatableSelected = true,
                PossibleExpertiseDrop = miningExpertise
            },
            new WorkRecipeModel
            {
                Id = "recipe:mining:tin",
                LevelRequirement = 3,
                Name = "Mine Tin",
                Description = "Order the miner to acquire tin ore.",
                Icon = "tin_bar",
                RequiredProgress = 300f,
                Experience = 30,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Item,
                    Amount = 1,
                    CraftedId = "material:tin_bar"
                },
                DefaultRepeatableSelected = true,
                PossibleExpertiseDrop = miningExpertise
            },
            new WorkRecipeModel
            {
                Id = "recipe:mining:iron",
                LevelRequirement = 5,
                Name = "Mine Iron",
                Description = "Order the miner to acquire iron ore.",
                Icon = "iron_bar",
                RequiredProgress = 300f,
                Experience = 36,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Item,
                    Amount = 1,
                    CraftedId = "material:iron_bar"
                },
                DefaultRepeatableSelected = true,
                PossibleExpertiseDrop = miningExpertise
            },
            new WorkRecipeModel
            {
                Id = "recipe:mining:silver",
                LevelRequirement = 8,
                Name = "Mine Silver",
                Description = "Order the miner to acquire silver ore.",
                Icon = "silver_bar",
                RequiredProgress = 500f,
                Experience = 48,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Item,
                    Amount = 1,
                    CraftedId = "material:silver_bar"
                },
                DefaultRepeatableSelected = true,
                PossibleExpertiseDrop = miningExpertise
            },
            
            // Digging
            new WorkRecipeModel
            {
                Id = "recipe:digging:clay",
                LevelRequirement = 1,
                Name = "Digging Clay",
                Description = "Order the digger to acquire clay.",
                Icon = "shovel",
                RequiredProgress = 200f,
                Experience = 11,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Resource,
                    Amount = 1,
                    CraftedId = "resource:clay"
                },
                DefaultRepeatableSelected = true,
                PossibleExpertiseDrop = diggingExpertise
            },
            new WorkRecipeModel
            {
                Id = "recipe:digging:ash",
                LevelRequirement = 1,
                Name = "Digging Ash",
                Description = "Order the digger to acquire ash.",
                Icon = "shovel",
                RequiredProgress = 200f,
                Experience = 11,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Resource,
                    Amount = 1,
                    CraftedId = "resource:ash"
                },
                DefaultRepeatableSelected = true,
                PossibleExpertiseDrop = diggingExpertise
            },
            
            // Harvesting
            new WorkRecipeModel
            {
                Id = "recipe:harvest",
                LevelRequirement = 1,
                Name = "Tend Crops",
                Description = "Harvest and plant nearby farm land. Water crops if a well is nearby. Requires seeds or crops already planted or in chest.",
                Icon = "pitchfork",
                RequiredProgress = 80f,
                Experience = 1,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Scripted,
                },
                DefaultRepeatableSelected = true
            },
            new WorkRecipeModel
            {
                Id = "recipe:harvest_lv2",
                LevelRequirement = 5,
                Name = "Tend Crops & Beehive",
                Description = "Now also harvests beehives!",
                Icon = "pitchfork",
                RequiredProgress = 80f,
                Experience = 1,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Scripted,
                },
                DefaultRepeatableSelected = true
            },
            new WorkRecipeModel
            {
                Id = "recipe:harvest_lv3",
                LevelRequirement = 8,
                Name = "Tend Crops & Beehive",
                Icon = "pitchfork",
                RequiredProgress = 80f,
                Experience = 1,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Scripted,
                },
                DefaultRepeatableSelected = true
            },
            new WorkRecipeModel
            {
                Id = "recipe:flour:manual_mill",
                LevelRequirement = 1,
                RequiredProgress = 0.4f,
                Experience = 0,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Item,
                    Amount = 1,
                    CraftedId = "material:flour"
                },
                ItemIngredients = [
                    new ItemAmount
                    {
                        // Manual mill recipes take 0.4 progress against 1 for the water mill, with
                        // the same one-to-one input and output.
                        ItemId = "material:wheat",
                        Amount = 1
                    }
                ]
            },
            new WorkRecipeModel
            {
                Id = "recipe:olive_paste:manual_mill",
                LevelRequirement = 1,
                RequiredProgress = 0.4f,
                Experience = 0,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Item,
                    Amount = 1,
                    CraftedId = "material:olive_paste"
                },
                ItemIngredients = [
                    new ItemAmount
                    {
                        // Olive paste made here is the input of the olive oil recipe below.
                        ItemId = "food:olive",
                        Amount = 1
                    }
                ]
            },
            new WorkRecipeModel
            {
                Id = "recipe:grape_paste:manual_mill",
                LevelRequirement = 1,
                RequiredProgress = 0.4f,
                Experience = 0,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Item,
                    Amount = 1,
                    CraftedId = "material:grape_paste"
                },
                ItemIngredients = [
                    new ItemAmount
                    {
                        // Grape paste made here is the input of the wine recipe below.
                        ItemId = "food:grape",
                        Amount = 1
                    }
                ]
            },
            new WorkRecipeModel
            {
                Id = "recipe:flour:water_mill",
                LevelRequirement = 1,
                RequiredProgress = 1f,
                Experience = 0,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Item,
                    Amount = 1,
                    CraftedId = "material:flour"
                },
                ItemIngredients = [
                    new ItemAmount
                    {
                        // Same output as the manual mill recipe, with a different id per mill.
                        ItemId = "material:wheat",
                        Amount = 1
                    }
                ]
            },
            new WorkRecipeModel
            {
                Id = "recipe:olive_paste:water_mill",
                LevelRequirement = 1,
                RequiredProgress = 1f,
                Experience = 0,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Item,
                    Amount = 1,
                    CraftedId = "material:olive_paste"
                },
                ItemIngredients = [
                    new ItemAmount
                    {
                        // Water mill version of the olive paste recipe.
                        ItemId = "food:olive",
                        Amount = 1
                    }
                ]
            },
            new WorkRecipeModel
            {
                Id = "recipe:grape_paste:water_mill",
                LevelRequirement = 1,
                RequiredProgress = 1f,
                Experience = 0,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Item,
                    Amount = 1,
                    CraftedId = "material:grape_paste"
                },
                ItemIngredients = [
                    new ItemAmount
                    {
                        // Water mill version of the grape paste recipe.
                        ItemId = "food:grape",
                        Amount = 1
                    }
                ]
            },
            new WorkRecipeModel
            {
                Id = "recipe:beer:dolium",
                LevelRequirement = 1,
                Name = "Beer",
                Icon = "beer",
                RequiredProgress = 1f,
                Experience = 0,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Item,
                    Amount = 1,
                    CraftedId = "food:beer"
                },
                ItemIngredients = [
                    new ItemAmount
                    {
                        // Every dolium recipe uses up one empty pot along with its main
                        // ingredient.
                        ItemId = "material:wheat",
                        Amount = 1
                    },
                    new ItemAmount
                    {
                        ItemId = "material:empty_pot",
                        Amount = 1
                    }
                ]
            },
            new WorkRecipeModel
            {
                Id = "recipe:olive_oil:dolium",
                LevelRequirement = 1,
                Name = "Olive Oil",
                Icon = "olive_oil",
                RequiredProgress = 1f,
                Experience = 0,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Item,
                    Amount = 1,
                    CraftedId = "material:olive_oil"
                },
                ItemIngredients = [
                    new ItemAmount
                    {
                        // Needs olive paste from a mill recipe, so oil depends on milling first.
                        ItemId = "material:olive_paste",
                        Amount = 1
                    },
                    new ItemAmount
                    {
                        ItemId = "material:empty_pot",
                        Amount = 1
                    }
                ]
            },
            new WorkRecipeModel
            {
                Id = "recipe:garum:dolium",
                LevelRequirement = 1,
                Name = "Garum",
                Icon = "garum",
                RequiredProgress = 1f,
                Experience = 0,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Item,
                    Amount = 1,
                    CraftedId = "material:garum"
                },
                ItemIngredients = [
                    new ItemAmount
                    {
                        // Fish is taken straight, with no milling step.
                        ItemId = "food:fish",
                        Amount = 1
                    },
                    new ItemAmount
                    {
                        ItemId = "material:empty_pot",
                        Amount = 1
                    }
                ]
            },
            new WorkRecipeModel
            {
                Id = "recipe:wine:dolium",
                LevelRequirement = 1,
                Name = "Wine",
                Icon = "wine",
                RequiredProgress = 1f,
                Experience = 0,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Item,
                    Amount = 1,
                    CraftedId = "food:wine"
                },
                ItemIngredients = [
                    new ItemAmount
                    {
                        // Needs grape paste from a mill recipe.
                        ItemId = "material:grape_paste",
                        Amount = 1
                    },
                    new ItemAmount
                    {
                        ItemId = "material:empty_pot",
                        Amount = 1
                    }
                ]
            },
            
            new WorkRecipeModel
            {
                Id = "recipe:honey:beehive",
                LevelRequirement = 1,
                Name = "Honey",
                Icon = "honey_comb",
                RequiredProgress = 10f,
                Experience = 0,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Item,
                    Amount = 1,
                    CraftedId = "material:honey_comb"
                },
                ItemIngredients = []
                
            },
            new WorkRecipeModel
            {
                Id = "recipe:mead:dolium",
                LevelRequirement = 1,
                Name = "Mead",
                Icon = "mead",
                RequiredProgress = 1f,
                Experience = 0,
                Output = new WorkOutputModel
                {
                    Type = WorkOrderType.Item,
                    Amount = 1,
                    CraftedId = "food:mead"
                },
                ItemIngredients = [
                    new ItemAmount
                    {
                        // Mead takes food:honey, not the material:honey_comb the beehive recipe
                        // gives.
                        ItemId = "food:honey",
                        Amount = 1
                    },
                    new ItemAmount
                    {
                        ItemId = "material:empty_pot",
                        Amount = 1
                    }
                ]
            }
        ]);

        // The caller receives the list; it is not registered in WorkRecipeDataBase here.
        return recipes;
    }
}

/// <summary>
/// One node of the favour tree with its grid position and the positions, and optionally ids, it
/// unlocks.
/// </summary>
public class FavourTreeData
{
    /// <summary>
    /// Each required field must be set in every object initializer, so a FavourTreeData cannot be
    /// built without its id, its unlock positions and its grid position; the compiler rejects an
    /// initializer that leaves one out. The class itself does not check FavourId for format or
    /// uniqueness.
    /// </summary>
    public required string FavourId;
    /// <summary>
    /// Required only means the field must be assigned, so an empty array is accepted for a node
    /// that unlocks nothing. Arrays are reference types, so the node keeps the same array the
    /// initializer passed in, and a later change to that array also changes the node.
    /// </summary>
    public required Point[] NextUnlockPositions;
    /// <summary>
    /// Optional, unlike the other fields, so a node may have unlock positions with no ids.
    /// </summary>
    public string[]? NextUnlockIds;
    /// <summary>
    /// Position is an XNA Point, a value type with integer X and Y. The node holds its own copy, so
    /// later changes to the Point used to set it do not reach the node, unlike the two array
    /// fields.
    /// </summary>
    public required Point Position;
}
