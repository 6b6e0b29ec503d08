/*
 * Builds the blacksmith's recipe catalog as plain data. One static method appends WorkRecipeModel
 * objects, each giving an Id, the ingredients used up, a level requirement, the work progress
 * needed, the experience granted and the item produced. Three local dictionaries of item aura ids
 * per ItemAuraTier are built first and then assigned by reference to the weapon and armor recipes.
 * Shields, tools, ammo and materials are given none. Recipes link to one another only through
 * matching strings, as when an upgrade lists an earlier recipe's CraftedId as an ingredient, so
 * both sides must stay spelled identically. Nothing is validated or sorted, and the caller owns
 * the list.
 */
using Shared.Data.DataModels;
using Shared.Models.Auras;
using Shared.Models.Items;
using Shared.Text;
using System;
using System.Collections.Generic;

namespace Shared.Data
{
    public partial class SharedDataSetup
    {
        /// <summary>
        /// Fills the list passed in with every forge recipe. It only appends: it never clears the
        /// list or checks Ids, so calling it twice on the same list adds every recipe a second
        /// time. The order of the Add calls is the order the recipes have in the list.
        /// </summary>
        public static void SetupBlacksmithRecipes(List<WorkRecipeModel> BlacksmithRecipes)
        {
            // Quality effects each weapon tier can roll, keyed by ItemAuraTier. One dictionary
            // instance is assigned to every recipe below that names it. A change to it after
            // setup, such as adding to or removing from a tier's list, therefore reaches all of
            // those recipes at once.
            Dictionary<ItemAuraTier, List<string>> tierWeaponsToTypeWeapons = new()
            {
                { ItemAuraTier.Weak, new() { "item_aura:melee:rusted", "item_aura:melee:blunt" } },
                { ItemAuraTier.Refined, new() { "item_aura:melee:rusted", "item_aura:melee:blunt", "none" } },
                { ItemAuraTier.Normal, null },
                { ItemAuraTier.Superior, new() { "item_aura:melee:sharpened", "item_aura:melee:swift", "item_aura:melee:precise", "item_aura:melee:reaching", "item_aura:melee:forceful" } },
                { ItemAuraTier.Exquisite, new() { "item_aura:melee:pristine", "item_aura:melee:masterwork" } },
                { ItemAuraTier.Best, new() { "item_aura:melee:legendary" } }
            };

            // Same ids as the upper three tiers of the map above, with Weak, Refined and Normal
            // left out entirely. A lookup for one of the missing tiers finds no key at all, which
            // is different from the null stored for Normal above. Code reading this map needs
            // TryGetValue or ContainsKey rather than the indexer.
            Dictionary<ItemAuraTier, List<string>> upperTierWeaponsToTypeWeapons = new()
            {
                { ItemAuraTier.Superior, new() { "item_aura:melee:sharpened", "item_aura:melee:swift", "item_aura:melee:precise", "item_aura:melee:reaching", "item_aura:melee:forceful" } },
                { ItemAuraTier.Exquisite, new() { "item_aura:melee:pristine", "item_aura:melee:masterwork" } },
                { ItemAuraTier.Best, new() { "item_aura:melee:legendary" } }
            };

            // Armor counterpart of the weapon map, with all six tiers present. Normal is again
            // null, and Weak and Refined each offer exactly one effect. Shared by reference across
            // every armor recipe that names it, like the weapon maps.
            Dictionary<ItemAuraTier, List<string>> tierArmorsToTypeArmors = new()
            {
                { ItemAuraTier.Weak, new() { "item_aura:armor:rusted" } },
                { ItemAuraTier.Refined, new() { "item_aura:armor:weak" } },
                { ItemAuraTier.Normal, null },
                { ItemAuraTier.Superior, new() { "item_aura:armor:pristine", "item_aura:armor:bulwark", "item_aura:armor:hardened" } },
                { ItemAuraTier.Exquisite, new() { "item_aura:armor:anti-hex", "item_aura:armor:masterwork" } },
                { ItemAuraTier.Best, new() { "item_aura:armor:legendary" } }
            };

            // Every recipe sets the same fields: Id, fuel rule, ingredient array,
            // LevelRequirement, RequiredProgress (work effort), Experience and Output.
            // Output.Amount is how many items one completed order yields. Example: a row with
            // Amount = 5 turns one set of ingredients into five items.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:copper_sword",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:copper_bar", Amount = 2 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 1 },

                    },
                LevelRequirement = 1,
                RequiredProgress = 40,
                Experience = 10,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:copper:sword" },
                PossibleItemAuras = tierWeaponsToTypeWeapons
            });

            // Same shape as the copper sword, with bronze bars swapped in, level 2 and 15
            // experience. Across the plain sword ladder, levels run 1, 2, 5, 7 and experience runs
            // 10, 15, 20, 30, and this entry is the second step of both. It is given the full
            // six-tier weapon map, the same instance as copper, so any tier effect the copper
            // sword can carry is open here too. Its output weapon:bronze:sword is not listed as an
            // ingredient by any recipe in this list, so the bronze sword is the end of its own
            // line rather than a base for an upgrade.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:bronze_sword",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:bronze_bar", Amount = 2 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 1 },

                    },
                LevelRequirement = 2,
                RequiredProgress = 40,
                Experience = 15,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:bronze:sword" },
                PossibleItemAuras = tierWeaponsToTypeWeapons
            });

            // The first sword with three ingredients. The iron rod is itself made by
            // recipe:iron_rod from 1 iron bar and 1 ember cloth. Traced through, one iron sword
            // therefore costs 4 iron bars, 1 ember cloth and 1 wood stick, in two orders: the rod,
            // then the sword. This sword's CraftedId, weapon:iron:sword, is also consumed by the
            // silver sword and the mechanicus sword, so renaming it means changing both of those
            // ingredient ids as well. Level 5 equals the rod recipe's level, so whoever can take
            // this order can also make its rod.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:iron_sword",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:iron_bar", Amount = 3 },
                        new ItemAmount { ItemId = "material:iron_rod", Amount = 1 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 1 },

                    },
                LevelRequirement = 5,
                RequiredProgress = 40,
                Experience = 20,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:iron:sword" },
                PossibleItemAuras = tierWeaponsToTypeWeapons
            });

            // Silver tier upgrades are built from a finished iron item plus silver bars, not from
            // raw materials. The iron sword is used up, so a silver sword costs 3 silver bars plus
            // everything the iron sword cost: 3 iron bars, 1 iron rod and 1 wood stick.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:silver_sword",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:silver_bar", Amount = 3 },
                        new ItemAmount { ItemId = "weapon:iron:sword", Amount = 1 },

                    },
                LevelRequirement = 7,
                RequiredProgress = 40,
                Experience = 30,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:silver:sword" },
                PossibleItemAuras = tierWeaponsToTypeWeapons
            });

            // Consumes a finished copper sword, so it needs the copper sword recipe's ingredients
            // as well: 2 copper bars and 1 wood stick on top of the feather and talon. Uses the
            // reduced weapon map, so a copper-based sword here can't roll the Weak or Refined
            // effects the plain copper sword can.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:feathered_sword",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:guardians_feather", Amount = 1 },
                        new ItemAmount { ItemId = "material:guardians_talon", Amount = 1 },
                        new ItemAmount { ItemId = "weapon:copper:sword", Amount = 1 },

                    },
                LevelRequirement = 3,
                RequiredProgress = 40,
                Experience = 23,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:feathered:sword" },
                PossibleItemAuras = upperTierWeaponsToTypeWeapons
            });

            // The Id names guardians_talon but the output is "weapon:guardian:sword". Its
            // ingredients don't include "material:guardians_talon", and no recipe shown produces
            // that material. Anything looking recipes up by Id has to use the Id as written.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:guardians_talon",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:guardians_feather", Amount = 1 },
                        new ItemAmount { ItemId = "material:copper_bar", Amount = 2 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 1 },

                    },
                LevelRequirement = 3,
                RequiredProgress = 40,
                Experience = 23,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:guardian:sword" },
                PossibleItemAuras = upperTierWeaponsToTypeWeapons

            });

            // Tectonic head, chest and legs produce armor:* ids and are given the armor map
            // tierArmorsToTypeArmors. Their possible effects are the armor aura ids.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:tectonic_head",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:bronze_bar", Amount = 2 },
                        new ItemAmount { ItemId = "material:cyclops_shard", Amount = 1 },
                    },
                LevelRequirement = 4,
                RequiredProgress = 40,
                Experience = 31,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:tectonic:head" },
                PossibleItemAuras = tierArmorsToTypeArmors
            });

            // Differs from the tectonic head and legs only in taking 2 cyclops shards instead of
            // 1, so the chest costs 2 bronze bars and 2 shards. Level, progress and experience are
            // identical across the three pieces, so the chest's extra shard earns nothing more.
            // Because it uses the shared armor map, a chest can draw on all six tiers, including
            // the Weak rusted armor effect. By contrast, the tectonic hammer, with the same shard
            // count, uses the reduced weapon map that has no Weak or Refined entries.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:tectonic_chest",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:bronze_bar", Amount = 2 },
                        new ItemAmount { ItemId = "material:cyclops_shard", Amount = 2 },
                    },
                LevelRequirement = 4,
                RequiredProgress = 40,
                Experience = 31,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:tectonic:chest" },
                PossibleItemAuras = tierArmorsToTypeArmors
            });

            // The same inputs as the tectonic head, ingredient for ingredient: 2 bronze bars and 1
            // cyclops shard, level 4, 40 progress and 31 experience. Only the Id and the CraftedId
            // tell the two apart, so a change meant to keep the pieces matched has to be made in
            // both entries. The 40 progress here equals the weapon figure and is lower than the 50
            // used by the plain metal leg pieces further down. The bronze bar count is 2, which is
            // exactly one bronze_bar alloy order of 2 copper and 1 tin.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:tectonic_legs",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:bronze_bar", Amount = 2 },
                        new ItemAmount { ItemId = "material:cyclops_shard", Amount = 1 },

                    },
                LevelRequirement = 4,
                RequiredProgress = 40,
                Experience = 31,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:tectonic:legs" },
                PossibleItemAuras = tierArmorsToTypeArmors
            });

            // Needs a finished bronze hammer and a cyclops nail. No recipe shown produces
            // "material:cyclops_nail", so it must come from somewhere outside this list.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:tectonic_hammer",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "weapon:bronze:hammer", Amount = 1 },
                        new ItemAmount { ItemId = "material:cyclops_shard", Amount = 2 },
                        new ItemAmount { ItemId = "material:cyclops_nail", Amount = 1 },
                    },
                LevelRequirement = 4,
                RequiredProgress = 40,
                Experience = 29,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:tectonic:hammer" },
                PossibleItemAuras = upperTierWeaponsToTypeWeapons
            });

            // The mechanicus sword and hammer differ only in the base weapon consumed. Each uses
            // up the finished iron version, so the base item's level 5 chain has to be done first
            // even though this recipe asks for level 7.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:mechanicus_sword",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:talos_bolt", Amount = 1 },
                        new ItemAmount { ItemId = "material:talos_plate", Amount = 1 },
                        new ItemAmount { ItemId = "weapon:iron:sword", Amount = 1 },
                    },
                LevelRequirement = 7,
                RequiredProgress = 40,
                Experience = 40,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:mechanicus:sword" },
                PossibleItemAuras = upperTierWeaponsToTypeWeapons
            });


            // Mirror of the mechanicus sword, consuming weapon:iron:hammer in place of the iron
            // sword. Traced back, the iron hammer needs 4 iron bars and 2 iron rods, and each rod
            // needs 1 iron bar and 1 ember cloth. The raw metal here is therefore 6 iron bars and
            // 2 ember cloth, plus the talos bolt and plate. The sword route costs 4 iron bars, 1
            // ember cloth and 1 stick, yet both give 40 experience at level 7 and use the same
            // reduced weapon map without Weak or Refined effects.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:mechanicus_hammer",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:talos_bolt", Amount = 1 },
                        new ItemAmount { ItemId = "material:talos_plate", Amount = 1 },
                        new ItemAmount { ItemId = "weapon:iron:hammer", Amount = 1 },
                    },
                LevelRequirement = 7,
                RequiredProgress = 40,
                Experience = 40,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:mechanicus:hammer" },
                PossibleItemAuras = upperTierWeaponsToTypeWeapons
            });

            // Shields set no PossibleItemAuras, so the property keeps its default and shields roll
            // no effect from either map. They also take 70 progress against 40 for the other
            // weapons.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:copper_shield",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:copper_bar", Amount = 3 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 1 },

                    },
                LevelRequirement = 1,
                RequiredProgress = 70,
                Experience = 10,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:copper:shield" },

            });
            // Bronze step of the shield ladder: 3 bronze bars and 1 stick at level 2, with 15
            // experience and the shields' 70 progress. Three bronze bars need two bronze_bar alloy
            // orders, because each yields 2, so 4 copper and 2 tin go in and one bronze bar is
            // left over. No recipe in this list consumes weapon:bronze:shield. The silver shield
            // upgrades the iron shield instead, and the medusa shield takes raw bronze bars rather
            // than this shield.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:bronze_shield",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:bronze_bar", Amount = 3 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 1 },

                    },
                LevelRequirement = 2,
                RequiredProgress = 70,
                Experience = 15,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:bronze:shield" },

            });

            // The iron tier swaps the wood stick for an iron rod. Rods come from "recipe:iron_rod"
            // at level 5, which costs 1 iron bar and 1 ember cloth per rod. So an iron shield
            // really costs 4 iron bars and 1 ember cloth.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:iron_shield",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:iron_bar", Amount = 3 },
                        new ItemAmount { ItemId = "material:iron_rod", Amount = 1 },

                    },
                LevelRequirement = 5,
                RequiredProgress = 70,
                Experience = 20,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:iron:shield" },

            });

            // Consumes the iron shield, giving a total raw cost of 3 silver bars, 3 iron bars and
            // 1 iron rod.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:silver_shield",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:silver_bar", Amount = 3 },
                        new ItemAmount { ItemId = "weapon:iron:shield", Amount = 1 },

                    },
                LevelRequirement = 7,
                RequiredProgress = 70,
                Experience = 30,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:silver:shield" },

            });

            // Uses bronze bars but asks for level 4, above bronze's usual 2. It gives 65
            // experience, the highest of any shield, and needs 5 amethyst as well as the sapphire
            // and medusa head.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:medusa_shield",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:bronze_bar", Amount = 2 },
                        new ItemAmount { ItemId = "gem:amethyst", Amount = 5 },
                        new ItemAmount { ItemId = "gem:sapphire", Amount = 1 },
                        new ItemAmount { ItemId = "material:medusa_head", Amount = 1 },

                    },
                LevelRequirement = 4,
                RequiredProgress = 70,
                Experience = 65,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:medusa:shield" },

            });

            // Daggers follow the same tier ladder as swords, each with one bar fewer. Copper and
            // bronze take 1 bar and 1 stick, iron takes 2 bars and 1 rod, and silver takes 1
            // silver bar plus the iron dagger.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:copper_dagger",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:copper_bar", Amount = 1 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 1 },

                    },
                LevelRequirement = 1,
                RequiredProgress = 40,
                Experience = 10,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:copper:dagger" },
                PossibleItemAuras = tierWeaponsToTypeWeapons

            });

            // One bronze bar and one stick, the least metal of any bronze weapon here. Since
            // recipe:bronze_bar yields 2 bars per order, one alloy order of 2 copper and 1 tin
            // covers two bronze daggers, with 2 sticks for the pair. Level and experience match
            // the bronze sword, spear and hammer. The dagger therefore grants the same 15
            // experience as the four-bar hammer for a quarter of its bronze.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:bronze_dagger",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:bronze_bar", Amount = 1 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 1 },

                    },
                LevelRequirement = 2,
                RequiredProgress = 40,
                Experience = 15,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:bronze:dagger" },
                PossibleItemAuras = tierWeaponsToTypeWeapons

            });

            // Two iron bars and one rod. Adding the rod's own 1 iron bar and 1 ember cloth, the
            // raw total is 3 iron bars and 1 ember cloth, and unlike the iron sword no wood stick
            // is needed at all. The silver dagger consumes this item under the CraftedId
            // weapon:iron:dagger, so the two strings have to stay in step. Like the other plain
            // daggers it carries the full weapon map, so its finished item may have any of the six
            // tier entries.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:iron_dagger",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:iron_bar", Amount = 2 },
                        new ItemAmount { ItemId = "material:iron_rod", Amount = 1 },

                    },
                LevelRequirement = 5,
                RequiredProgress = 40,
                Experience = 20,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:iron:dagger" },
                PossibleItemAuras = tierWeaponsToTypeWeapons

            });

            // The total raw cost is 1 silver bar, 2 iron bars and 1 iron rod, because the iron
            // dagger is used up.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:silver_dagger",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:silver_bar", Amount = 1 },
                        new ItemAmount { ItemId = "weapon:iron:dagger", Amount = 1 },

                    },
                LevelRequirement = 7,
                RequiredProgress = 40,
                Experience = 30,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:silver:dagger" },
                PossibleItemAuras = tierWeaponsToTypeWeapons

            });

            // Hammers cost twice the sticks of a sword. The iron hammer takes 2 rods, so it also
            // indirectly uses 2 iron bars and 2 ember cloth on top of its 4 iron bars.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:copper_hammer",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:copper_bar", Amount = 4 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 2 },

                    },
                LevelRequirement = 1,
                RequiredProgress = 40,
                Experience = 10,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:copper:hammer" },
                PossibleItemAuras = tierWeaponsToTypeWeapons

            });

            // Four bronze bars and two sticks at level 2. Its CraftedId weapon:bronze:hammer is
            // the base item the tectonic hammer consumes. A tectonic hammer traced back to raw
            // inputs therefore includes these 4 bronze bars, which take two alloy orders or 4
            // copper and 2 tin, and 2 sticks, on top of its own shards and nail. Renaming this
            // output requires the same change in the tectonic hammer's ingredient list, or that
            // recipe asks for an item nothing here makes.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:bronze_hammer",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:bronze_bar", Amount = 4 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 2 },

                    },
                LevelRequirement = 2,
                RequiredProgress = 40,
                Experience = 15,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:bronze:hammer" },
                PossibleItemAuras = tierWeaponsToTypeWeapons

            });

            // Two rods here mean two separate iron_rod orders, since that recipe yields just 1 rod
            // per order at 40 progress each. Making one iron hammer from iron bars therefore takes
            // three orders: two rods, then the hammer itself at 40 progress, for 120 progress in
            // all at level 5. The output weapon:iron:hammer is an ingredient of both the silver
            // hammer and the mechanicus hammer.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:iron_hammer",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:iron_bar", Amount = 4 },
                        new ItemAmount { ItemId = "material:iron_rod", Amount = 2 },

                    },
                LevelRequirement = 5,
                RequiredProgress = 40,
                Experience = 20,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:iron:hammer" },
                PossibleItemAuras = tierWeaponsToTypeWeapons

            });

            // The iron hammer used up here is also what the mechanicus hammer consumes. Both
            // recipes compete for the same input.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:silver_hammer",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:silver_bar", Amount = 4 },
                        new ItemAmount { ItemId = "weapon:iron:hammer", Amount = 1 },

                    },
                LevelRequirement = 7,
                RequiredProgress = 40,
                Experience = 30,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:silver:hammer" },
                PossibleItemAuras = tierWeaponsToTypeWeapons

            });

            // Spears take 2 sticks at every tier, and the iron spear takes a rod as well as the
            // sticks.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:copper_spear",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:copper_bar", Amount = 2 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 2 },

                    },
                LevelRequirement = 1,
                RequiredProgress = 40,
                Experience = 10,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:copper:spear" },
                PossibleItemAuras = tierWeaponsToTypeWeapons

            });

            // Two bronze bars and two sticks at level 2, which is exactly one bronze_bar alloy
            // order with nothing left over. The spear matches the sword's bar count at the copper
            // and bronze tiers but takes a second stick. Experience, level and progress are the
            // same as the other bronze weapons, 15, 2 and 40, and it shares the full six-tier
            // weapon map.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:bronze_spear",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:bronze_bar", Amount = 2 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 2 },

                    },
                LevelRequirement = 2,
                RequiredProgress = 40,
                Experience = 15,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:bronze:spear" },
                PossibleItemAuras = tierWeaponsToTypeWeapons

            });

            // Like the iron sword, it takes both a rod and wood sticks: 3 iron bars, 1 rod and 2
            // sticks. Through the rod recipe this is 4 iron bars, 1 ember cloth and 2 sticks.
            // Compared with the iron sword, the only difference in cost is one extra stick, for
            // the same level 5, 40 progress and 20 experience. Its output weapon:iron:spear is
            // what the silver spear consumes.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:iron_spear",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:iron_bar", Amount = 3 },
                        new ItemAmount { ItemId = "material:iron_rod", Amount = 1 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 2 },

                    },
                LevelRequirement = 5,
                RequiredProgress = 40,
                Experience = 20,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:iron:spear" },
                PossibleItemAuras = tierWeaponsToTypeWeapons

            });

            // Two silver bars plus the finished iron spear. Traced through the iron spear and its
            // rod, the full raw cost is 2 silver bars, 4 iron bars, 1 ember cloth and 2 wood
            // sticks. The silver bar count added on top of the iron base differs by item in this
            // list: 1 for the dagger, 2 for the spear, 3 for the sword and shield, 4 for the
            // hammer. Level 7 and 30 experience are common to every silver weapon.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:silver_spear",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:silver_bar", Amount = 2 },
                        new ItemAmount { ItemId = "weapon:iron:spear", Amount = 1 },

                    },
                LevelRequirement = 7,
                RequiredProgress = 40,
                Experience = 30,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:silver:spear" },
                PossibleItemAuras = tierWeaponsToTypeWeapons

            });


            // Javelins are a two-step chain. This step turns 2 bars into 5 pilum heads. The head's
            // CraftedId "material:copper:pilum_head" must match the ingredient id in
            // "recipe:copper_javelin".
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:copper_javelin_head",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:copper_bar", Amount = 2 },

                    },
                LevelRequirement = 1,
                RequiredProgress = 15,
                Experience = 5,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 5, CraftedId = "material:copper:pilum_head" },

            });
            // Same ratio as copper: 2 bars give 5 heads. The only tier differences are the level
            // and the metal in the ids.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:bronze_javelin_head",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:bronze_bar", Amount = 2 },

                    },
                LevelRequirement = 2,
                RequiredProgress = 15,
                Experience = 5,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 5, CraftedId = "material:bronze:pilum_head" },

            });

            // Two iron bars give five heads, the same ratio as the copper and bronze head steps,
            // at level 5. No rod is involved, so unlike the iron melee weapons this step uses no
            // ember cloth. The CraftedId material:iron:pilum_head is the exact string the iron
            // javelin recipe asks for. Head ids put a colon between the metal and the name, where
            // bar ids use an underscore, so the two forms are not interchangeable when writing new
            // ingredient lists.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:iron_javelin_head",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                    new ItemAmount { ItemId = "material:iron_bar", Amount = 2 },

                },
                LevelRequirement = 5,
                RequiredProgress = 15,
                Experience = 5,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 5, CraftedId = "material:iron:pilum_head" },

            });

            // Experience stays at 5 for every head tier. Only the level requirement rises.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:silver_javelin_head",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                    new ItemAmount { ItemId = "material:silver_bar", Amount = 2 },

                },
                LevelRequirement = 7,
                RequiredProgress = 15,
                Experience = 5,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 5, CraftedId = "material:silver:pilum_head" },

            });

            // The second step turns 5 heads and 5 sticks into 5 javelins. Together with the head
            // step, 5 copper javelins cost 2 copper bars and 5 sticks, which is one full batch of
            // heads. Changing either Amount breaks that one-to-one batch match and leaves heads
            // over or short.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:copper_javelin",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:copper:pilum_head", Amount = 5 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 5 },

                    },
                LevelRequirement = 1,
                RequiredProgress = 20,
                Experience = 5,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 5, CraftedId = "ammo:copper:javelin" },

            });

            // Five bronze heads and five sticks make five bronze javelins. A full bronze batch
            // therefore costs one head order, whose 2 bronze bars are one alloy order of 2 copper
            // and 1 tin, plus 5 sticks. Across the two orders that is 15 + 20 = 35 progress and 5
            // + 7 = 12 experience. The head id here, material:bronze:pilum_head, must match the
            // head recipe's CraftedId exactly.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:bronze_javelin",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:bronze:pilum_head", Amount = 5 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 5 },

                    },
                LevelRequirement = 2,
                RequiredProgress = 20,
                Experience = 7,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 5, CraftedId = "ammo:bronze:javelin" },

            });

            // Iron step of the javelin chain at level 5 with 10 experience. One iron head order of
            // 2 iron bars gives the 5 heads this order needs, and 5 sticks complete it, for 5
            // javelins per batch. The two orders together take 15 + 20 = 35 progress and grant 5 +
            // 10 = 15 experience. No iron rod is used anywhere in the javelin chain.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:iron_javelin",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:iron:pilum_head", Amount = 5 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 5 },

                    },
                LevelRequirement = 5,
                RequiredProgress = 20,
                Experience = 10,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 5, CraftedId = "ammo:iron:javelin" },

            });

            // Experience for the javelin step rises with tier (5, 7, 10, 15), while the head step
            // stays at 5.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:silver_javelin",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:silver:pilum_head", Amount = 5 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 5 },

                    },
                LevelRequirement = 7,
                RequiredProgress = 20,
                Experience = 15,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 5, CraftedId = "ammo:silver:javelin" },

            });

            // Consumes three unique ammo items, one of each. None of them is produced by any
            // recipe shown, and the output is again a unique ammo id.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:holy_trinity",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "ammo:unique:community_contributor_a", Amount = 1 },
                        new ItemAmount { ItemId = "ammo:unique:community_contributor_b", Amount = 1 },
                        new ItemAmount { ItemId = "ammo:unique:community_contributor_c", Amount = 1 },

                    },
                LevelRequirement = 7,
                RequiredProgress = 40,
                Experience = 94,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "ammo:unique:holy_trinity" },

            });

            // Tools set no PossibleItemAuras, so they carry no tier effects. Pickaxes take 60
            // progress and axes 80.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:copper_pickaxe",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:copper_bar", Amount = 3 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 2 },

                    },
                LevelRequirement = 1,
                RequiredProgress = 60,
                Experience = 10,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "pickaxe:copper" },

            });

            // Three bronze bars and two sticks at level 2. Because each bronze_bar order yields 2,
            // 3 bars need two alloy orders. That uses 4 copper and 2 tin and leaves one bronze bar
            // spare for another recipe. Pickaxes take 60 progress at every tier and set no
            // PossibleItemAuras, so the finished tool carries no tier effect from the weapon or
            // armor maps.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:bronze_pickaxe",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:bronze_bar", Amount = 3 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 2 },

                    },
                LevelRequirement = 2,
                RequiredProgress = 60,
                Experience = 15,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "pickaxe:bronze" },

            });

            // Tool form of the iron ladder: 3 iron bars and 1 rod. The two sticks the bronze
            // pickaxe needs are dropped, so via the rod the raw cost is 4 iron bars and 1 ember
            // cloth. The CraftedId pickaxe:iron has no material: or weapon: prefix, and the silver
            // pickaxe names this exact string as its ingredient. Level 5 and 20 experience match
            // the iron weapons despite the higher 60 progress.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:iron_pickaxe",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:iron_bar", Amount = 3 },
                        new ItemAmount { ItemId = "material:iron_rod", Amount = 1 },

                    },
                LevelRequirement = 5,
                RequiredProgress = 60,
                Experience = 20,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "pickaxe:iron" },

            });

            // The iron pickaxe is used up, so the total raw cost is 2 silver bars, 3 iron bars and
            // 1 iron rod.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:silver_pickaxe",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:silver_bar", Amount = 2 },
                        new ItemAmount { ItemId = "pickaxe:iron", Amount = 1 },

                    },
                LevelRequirement = 7,
                RequiredProgress = 60,
                Experience = 30,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "pickaxe:silver" },

            });

            // Two copper bars and two sticks, one bar fewer than the copper pickaxe, yet 80
            // progress against its 60. Experience does not follow the progress figure: both copper
            // tools give 10. Axe ids take the form axe:copper, axe:bronze and so on, without the
            // weapon: prefix the melee weapons use. Any code that groups items by prefix would
            // therefore keep axes apart from weapons.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:copper_axe",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:copper_bar", Amount = 2 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 2 },

                    },
                LevelRequirement = 1,
                RequiredProgress = 80,
                Experience = 10,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "axe:copper" },

            });

            // Bronze axe at level 2: 2 bronze bars and 2 sticks, 80 progress and 15 experience.
            // Its 2 bars are exactly one bronze_bar alloy order of 2 copper and 1 tin, so nothing
            // is left over, unlike the three-bar bronze pickaxe. Like the other tools it sets no
            // PossibleItemAuras.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:bronze_axe",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:bronze_bar", Amount = 2 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 2 },

                    },
                LevelRequirement = 2,
                RequiredProgress = 80,
                Experience = 15,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "axe:bronze" },

            });

            // The same inputs as the iron pickaxe, 3 iron bars and 1 rod, so the two tools differ
            // only in progress, 80 here against 60, and in their ids. With the rod's cost
            // included, the raw total is 4 iron bars and 1 ember cloth. The output axe:iron is the
            // ingredient the silver axe consumes.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:iron_axe",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:iron_bar", Amount = 3 },
                        new ItemAmount { ItemId = "material:iron_rod", Amount = 1 },

                    },
                LevelRequirement = 5,
                RequiredProgress = 80,
                Experience = 20,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "axe:iron" },

            });

            // Same pattern as the pickaxe: 2 silver bars plus the finished iron axe.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:silver_axe",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:silver_bar", Amount = 2 },
                        new ItemAmount { ItemId = "axe:iron", Amount = 1 },

                    },
                LevelRequirement = 7,
                RequiredProgress = 80,
                Experience = 30,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "axe:silver" },

            });


            // Copper armor uses leather, while bronze and iron use cured hide. Head and legs take
            // 50 progress and the chest 80, at every metal tier.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:copper_head",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:copper_bar", Amount = 4 },
                        new ItemAmount { ItemId = "material:leather", Amount = 4 },

                    },
                LevelRequirement = 1,
                RequiredProgress = 50,
                Experience = 10,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:copper:head" },
                PossibleItemAuras = tierArmorsToTypeArmors

            });

            // Six copper bars and five leather, the costliest copper armor piece, at 80 progress
            // against 50 for the head and legs. Experience is still 10, so at the copper tier all
            // three armor pieces give the same experience whatever they cost. The output
            // armor:copper:chest is not named as an ingredient by any recipe in this list. Like
            // every metal armor piece it takes the shared armor map.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:copper_chest",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:copper_bar", Amount = 6 },
                        new ItemAmount { ItemId = "material:leather", Amount = 5 },

                    },
                LevelRequirement = 1,
                RequiredProgress = 80,
                Experience = 10,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:copper:chest" },
                PossibleItemAuras = tierArmorsToTypeArmors

            });

            // The Id says boots but the output is "armor:copper:legs". Recipes that consume this
            // piece, such as the onager and basalt legs, refer to it by the output id, not the
            // recipe Id.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:copper_boots",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:copper_bar", Amount = 5 },
                        new ItemAmount { ItemId = "material:leather", Amount = 4 },

                    },
                LevelRequirement = 1,
                RequiredProgress = 50,
                Experience = 10,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:copper:legs" },
                PossibleItemAuras = tierArmorsToTypeArmors

            });

            // Switches from leather to cured hide: 4 bronze bars and 2 cured hide at level 2. The
            // onager head consumes this piece under the id armor:bronze:head, so a bronze head has
            // to exist before the level 4 onager order can use it. Counting the alloy step, its 4
            // bars come from two bronze_bar orders, or 4 copper and 2 tin.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:bronze_head",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:bronze_bar", Amount = 4 },
                        new ItemAmount { ItemId = "material:cured_hide", Amount = 2 },

                    },
                LevelRequirement = 2,
                RequiredProgress = 50,
                Experience = 15,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:bronze:head" },
                PossibleItemAuras = tierArmorsToTypeArmors

            });

            // Six bronze bars and three cured hide, which is one hide more than the bronze head
            // and legs. Six bars take three bronze_bar orders, so 6 copper and 3 tin. The onager
            // chest consumes this item and adds 8 linen, so a finished onager chest comes to 6
            // bronze bars, 3 cured hide and 8 linen in all.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:bronze_chest",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:bronze_bar", Amount = 6 },
                        new ItemAmount { ItemId = "material:cured_hide", Amount = 3 },

                    },
                LevelRequirement = 2,
                RequiredProgress = 80,
                Experience = 15,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:bronze:chest" },
                PossibleItemAuras = tierArmorsToTypeArmors

            });

            // The Id says boots while the output is armor:bronze:legs, which is the id the onager
            // legs consume. Five bronze bars need three alloy orders, 6 copper and 3 tin, with one
            // bar spare. The hide count of 2 and the 50 progress match the bronze head.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:bronze_boots",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:bronze_bar", Amount = 5 },
                        new ItemAmount { ItemId = "material:cured_hide", Amount = 2 },

                    },
                LevelRequirement = 2,
                RequiredProgress = 50,
                Experience = 15,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:bronze:legs" },
                PossibleItemAuras = tierArmorsToTypeArmors

            });

            // Six iron bars and two cured hide, with no rod. Two recipes consume armor:iron:head,
            // the silver head and the basalt head, so any one iron head can go to only one of
            // them. The ladder of levels for this base is 5 here, 6 for basalt and 7 for silver.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:iron_head",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:iron_bar", Amount = 6 },
                        new ItemAmount { ItemId = "material:cured_hide", Amount = 2 },

                    },
                LevelRequirement = 5,
                RequiredProgress = 50,
                Experience = 20,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:iron:head" },
                PossibleItemAuras = tierArmorsToTypeArmors

            });

            // Eight iron bars and 2 cured hide, the most iron of any single recipe in this list.
            // Both the silver chest and the basalt chest consume armor:iron:chest. Hide stays at 2
            // for every iron piece, whereas the bronze chest took 3. Progress is 80, the armor
            // chest figure at every metal tier.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:iron_chest",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:iron_bar", Amount = 8 },
                        new ItemAmount { ItemId = "material:cured_hide", Amount = 2 },

                    },
                LevelRequirement = 5,
                RequiredProgress = 80,
                Experience = 20,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:iron:chest" },
                PossibleItemAuras = tierArmorsToTypeArmors

            });

            // Output armor:iron:legs despite the boots Id. It takes the same 6 iron bars and 2
            // cured hide as the iron head. Both the silver boots and the basalt legs consume it by
            // that output id.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:iron_boots",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:iron_bar", Amount = 6 },
                        new ItemAmount { ItemId = "material:cured_hide", Amount = 2 },

                    },
                LevelRequirement = 5,
                RequiredProgress = 50,
                Experience = 20,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:iron:legs" },
                PossibleItemAuras = tierArmorsToTypeArmors

            });

            // Silver armor upgrades the matching iron piece. The silver head costs 5 silver bars,
            // 6 iron bars and 2 cured hide in total.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:silver_head",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:silver_bar", Amount = 5 },
                        new ItemAmount { ItemId = "armor:iron:head", Amount = 1 },

                    },
                LevelRequirement = 7,
                RequiredProgress = 50,
                Experience = 30,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:silver:head" },
                PossibleItemAuras = tierArmorsToTypeArmors

            });

            // Seven silver bars on top of the iron chest, so the raw total is 7 silver bars, 8
            // iron bars and 2 cured hide. This item is in turn the input to the gold chest. The
            // silver armor pieces use 5, 7 and 6 silver bars for head, chest and legs, while all
            // give 30 experience at level 7.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:silver_chest",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:silver_bar", Amount = 7 },
                        new ItemAmount { ItemId = "armor:iron:chest", Amount = 1 },

                    },
                LevelRequirement = 7,
                RequiredProgress = 80,
                Experience = 30,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:silver:chest" },
                PossibleItemAuras = tierArmorsToTypeArmors

            });

            // Six silver bars plus armor:iron:legs, for a raw cost of 6 silver bars, 6 iron bars
            // and 2 cured hide. The gold boots consume armor:silver:legs, so a renamed output here
            // must be matched there.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:silver_boots",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:silver_bar", Amount = 6 },
                        new ItemAmount { ItemId = "armor:iron:legs", Amount = 1 },

                    },
                LevelRequirement = 7,
                RequiredProgress = 50,
                Experience = 30,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:silver:legs" },
                PossibleItemAuras = tierArmorsToTypeArmors

            });


            // Gold armor upgrades silver, which upgraded iron, so a gold chest pulls in the whole
            // chain: 4 gold bars, 7 silver bars, 8 iron bars and 2 cured hide. It is the only
            // level 9 tier here.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:gold_chest",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:gold_bar", Amount = 4 },
                        new ItemAmount { ItemId = "armor:silver:chest", Amount = 1 },

                    },
                LevelRequirement = 9,
                RequiredProgress = 80,
                Experience = 50,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:gold:chest" },
                PossibleItemAuras = tierArmorsToTypeArmors

            });

            // Two gold bars plus the silver legs. Traced down the whole chain, gold legs cost 2
            // gold bars, 6 silver bars, 6 iron bars and 2 cured hide. They pass through three
            // orders, iron, silver and gold, at levels 5, 7 and 9, which grant 20 + 30 + 50 = 100
            // experience across the chain.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:gold_boots",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:gold_bar", Amount = 2 },
                        new ItemAmount { ItemId = "armor:silver:legs", Amount = 1 },

                    },
                LevelRequirement = 9,
                RequiredProgress = 50,
                Experience = 50,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:gold:legs" },
                PossibleItemAuras = tierArmorsToTypeArmors

            });

            // Only 1 gold bar, against 2 for the legs and 4 for the chest, yet all three give 50
            // experience.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:gold_head",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:gold_bar", Amount = 1 },
                        new ItemAmount { ItemId = "armor:silver:head", Amount = 1 },

                    },
                LevelRequirement = 9,
                RequiredProgress = 50,
                Experience = 50,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:gold:head" },
                PossibleItemAuras = tierArmorsToTypeArmors

            });

            // Onager pieces add linen to a finished bronze piece. They ask for level 4, above the
            // bronze piece's level 2, and the head and legs use 80 progress like the chest.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:onager_head",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:linen", Amount = 4 },
                        new ItemAmount { ItemId = "armor:bronze:head", Amount = 1 },

                    },
                LevelRequirement = 4,
                RequiredProgress = 80,
                Experience = 23,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:onager:head" },
                PossibleItemAuras = tierArmorsToTypeArmors

            });

            // Eight linen plus the bronze chest, twice the linen of the onager head and legs. It
            // still gives the same 23 experience for the same 80 progress. Traced back, one onager
            // chest costs 8 linen, 6 bronze bars and 3 cured hide.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:onager_chest",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:linen", Amount = 8 },
                        new ItemAmount { ItemId = "armor:bronze:chest", Amount = 1 },

                    },
                LevelRequirement = 4,
                RequiredProgress = 80,
                Experience = 23,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:onager:chest" },
                PossibleItemAuras = tierArmorsToTypeArmors

            });

            // Four linen plus armor:bronze:legs, the output of the recipe with Id
            // recipe:bronze_boots. The full raw cost is 4 linen, 5 bronze bars and 2 cured hide.
            // Linen is also the cloth in the bronze needle, so these onager pieces and bronze
            // needles draw on the same material.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:onager_legs",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:linen", Amount = 4 },
                        new ItemAmount { ItemId = "armor:bronze:legs", Amount = 1 },

                    },
                LevelRequirement = 4,
                RequiredProgress = 80,
                Experience = 23,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:onager:legs" },
                PossibleItemAuras = tierArmorsToTypeArmors

            });

            // Basalt pieces consume the finished iron piece plus 2 firescale and 2 coal each. The
            // iron head used up here is also the input for the silver head.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:basalt_head",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:firescale", Amount = 2 },
                        new ItemAmount { ItemId = "material:coal", Amount = 2 },
                        new ItemAmount { ItemId = "armor:iron:head", Amount = 1 },

                    },
                LevelRequirement = 6,
                RequiredProgress = 80,
                Experience = 34,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:basalt:head" },
                PossibleItemAuras = tierArmorsToTypeArmors

            });

            // The same 2 firescale and 2 coal as the other basalt pieces, with armor:iron:chest as
            // the base, so the iron chest's 8 bars and 2 hide are part of the cost. The silver
            // chest consumes the same iron chest. At level 6 this gives 34 experience, more than
            // the level 7 silver chest's 30.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:basalt_chest",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:firescale", Amount = 2 },
                        new ItemAmount { ItemId = "material:coal", Amount = 2 },
                        new ItemAmount { ItemId = "armor:iron:chest", Amount = 1 },

                    },
                LevelRequirement = 6,
                RequiredProgress = 80,
                Experience = 34,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:basalt:chest" },
                PossibleItemAuras = tierArmorsToTypeArmors

            });

            // The base item armor:iron:legs is made by the recipe whose Id is recipe:iron_boots,
            // so a lookup has to go by the output id rather than by the word legs in a recipe Id.
            // The raw total is 2 firescale, 2 coal, 6 iron bars and 2 cured hide. All three basalt
            // pieces share level 6, 80 progress and 34 experience.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:basalt_legs",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:firescale", Amount = 2 },
                        new ItemAmount { ItemId = "material:coal", Amount = 2 },
                        new ItemAmount { ItemId = "armor:iron:legs", Amount = 1 },

                    },
                LevelRequirement = 6,
                RequiredProgress = 80,
                Experience = 34,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "armor:basalt:legs" },
                PossibleItemAuras = tierArmorsToTypeArmors

            });

            // Needles set no FuelSourceRequirements, unlike the other metal recipes. Each consumes
            // one cloth-type material that rises with tier (wool, linen, ember cloth) and yields 5
            // needles.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:copper_needle",
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:wool", Amount = 1 },
                        new ItemAmount { ItemId = "material:copper_bar", Amount = 1 },

                    },
                LevelRequirement = 1,
                RequiredProgress = 10,
                Experience = 5,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 5, CraftedId = "material:copper_needle" },

            });

            // Also has no FuelSourceRequirements. One linen and one bronze bar give 5 needles at
            // 10 progress. Experience doubles from copper's 5 to 10, while the yield stays at 5
            // per order.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:bronze_needle",
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:linen", Amount = 1 },
                        new ItemAmount { ItemId = "material:bronze_bar", Amount = 1 },

                    },
                LevelRequirement = 2,
                RequiredProgress = 10,
                Experience = 10,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 5, CraftedId = "material:bronze_needle" },

            });

            // Ember cloth is also an ingredient of the iron rod, so needles and rods draw on the
            // same stock.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:iron_needle",
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:ember_cloth", Amount = 1 },
                        new ItemAmount { ItemId = "material:iron_bar", Amount = 1 },

                    },
                LevelRequirement = 5,
                RequiredProgress = 10,
                Experience = 15,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 5, CraftedId = "material:iron_needle" },

            });

            // One bar makes 5 nails. There is no silver nail recipe.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:copper_nails",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:copper_bar", Amount = 1 },

                    },
                LevelRequirement = 1,
                RequiredProgress = 20,
                Experience = 5,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 5, CraftedId = "material:copper_nails" },

            });

            // One bronze bar to five nails, the same ratio, progress and 5 experience as copper
            // nails. Since a bronze_bar order yields 2 bars, one alloy order feeds two nail
            // orders: 10 nails from 2 copper and 1 tin.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:bronze_nails",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:bronze_bar", Amount = 1 },

                    },
                LevelRequirement = 2,
                RequiredProgress = 20,
                Experience = 5,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 5, CraftedId = "material:bronze_nails" },

            });

            // An alloy step rather than a forged item: 2 copper bars and 1 tin bar give 2 bronze
            // bars. Each bronze bar therefore costs 1 copper bar and half a tin bar. A bronze
            // sword (2 bars) comes to 2 copper and 1 tin.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:bronze_bar",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:copper_bar", Amount = 2 },
                        new ItemAmount { ItemId = "material:tin_bar", Amount = 1 },

                    },
                LevelRequirement = 2,
                RequiredProgress = 20,
                Experience = 10,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 2, CraftedId = "material:bronze_bar" },

            });

            // The same pattern of 1 bar to 5 nails, at level 5. It gives 15 experience, three
            // times the copper and bronze nail orders, for the same 20 progress.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:iron_nails",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:iron_bar", Amount = 1 },

                    },
                LevelRequirement = 5,
                RequiredProgress = 20,
                Experience = 15,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 5, CraftedId = "material:iron_nails" },

            });

            // One iron bar and one ember cloth make a single rod. The rod is needed by most iron
            // weapons and tools, which is why their real bar cost is one higher per rod.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:iron_rod",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:iron_bar", Amount = 1 },
                        new ItemAmount { ItemId = "material:ember_cloth", Amount = 1 },

                    },
                LevelRequirement = 5,
                RequiredProgress = 40,
                Experience = 15,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "material:iron_rod" },

            });

            // One bar and 5 sticks make 100 arrows. Example: a stack of 300 copper arrows takes 3
            // copper bars and 15 sticks.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:copper_arrows",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:copper_bar", Amount = 1 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 5 },

                    },
                LevelRequirement = 1,
                RequiredProgress = 80,
                Experience = 5,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 100, CraftedId = "ammo:copper:arrow" },

            });

            // One bronze bar and 5 sticks make 100 arrows at level 2. The output ammo:bronze:arrow
            // is the base for the lightning, poison and fire arrows, each of which consumes
            // exactly 100. One bronze arrow order therefore supplies exactly one of those
            // conversions.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:bronze_arrows",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:bronze_bar", Amount = 1 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 5 },

                    },
                LevelRequirement = 2,
                RequiredProgress = 80,
                Experience = 10,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 100, CraftedId = "ammo:bronze:arrow" },

            });

            // Silver arrows are made straight from a silver bar, with no iron input, unlike the
            // other silver items.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:silver_arrows",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:silver_bar", Amount = 1 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 5 },

                    },
                LevelRequirement = 7,
                RequiredProgress = 80,
                Experience = 20,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 100, CraftedId = "ammo:silver:arrow" },

            });

            // The same 1 bar and 5 sticks for 100 arrows, at level 5 and 15 experience. The
            // explosive arrow recipe takes 5 of these per order. One batch of 100 therefore feeds
            // 20 explosive orders, which need 20 explosive pots and yield 100 explosive arrows.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:iron_arrows",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:iron_bar", Amount = 1 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 5 },

                    },
                LevelRequirement = 5,
                RequiredProgress = 80,
                Experience = 15,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 100, CraftedId = "ammo:iron:arrow" },

            });

            // Consumes 5 iron arrows and one explosive pot and gives 5 explosive arrows, so each
            // pot converts five arrows.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:explosive_arrow",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "ammo:iron:arrow", Amount = 5 },
                        new ItemAmount { ItemId = "placeable:explosive_pot", Amount = 1 },

                    },
                LevelRequirement = 6,
                RequiredProgress = 80,
                Experience = 10,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 5, CraftedId = "ammo:explosive:arrow" },

            });

            // Converts 100 bronze arrows one to one, with the feather as the added cost, so the
            // count of arrows is unchanged. The poison and fire recipes below work the same way
            // with their own extra ingredient.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:lightning_arrows",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "ammo:bronze:arrow", Amount = 100 },
                        new ItemAmount { ItemId = "material:guardians_feather", Amount = 1 },

                    },
                LevelRequirement = 4,
                RequiredProgress = 80,
                Experience = 11,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 100, CraftedId = "ammo:lightning:arrow" },

            });

            // Needs a major poison consumable. No recipe in this list produces it.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:poison_arrows",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "ammo:bronze:arrow", Amount = 100 },
                        new ItemAmount { ItemId = "consumable:poison:major", Amount = 1 },

                    },
                LevelRequirement = 4,
                RequiredProgress = 80,
                Experience = 9,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 100, CraftedId = "ammo:poison:arrow" },

            });

            // The incendiary pot is a placeable item used here as an ingredient.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:fire_arrow",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "ammo:bronze:arrow", Amount = 100 },
                        new ItemAmount { ItemId = "placeable:incendiary_pot", Amount = 1 },

                    },
                LevelRequirement = 4,
                RequiredProgress = 80,
                Experience = 9,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 100, CraftedId = "ammo:fire:arrow" },

            });

            // The only input is 4 copper bars, with no stick or leather.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:cauldron",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:copper_bar", Amount = 4 },

                    },
                LevelRequirement = 1,
                RequiredProgress = 50,
                Experience = 10,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "placeable:cauldron" },

            });



            // Unlike the others, this recipe sets Name and Icon directly, and it has no
            // FuelSourceRequirements. The Name is built with an explicit StringId conversion from
            // a literal. Its ingredient and output are both material:wood_stick, 1 in and 5 out,
            // so each order leaves 4 extra sticks. It needs 1 progress and grants 200 experience,
            // more than any other recipe in this list.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:cheat_bs",
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 1 },

                    },
                LevelRequirement = 1,
                Name = (StringId)"Beartwig (XP Cheat)",
                Icon = "crossbow_bolt",
                RequiredProgress = 1,
                Experience = 200,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 5, CraftedId = "material:wood_stick" },

            });

            // One copper bar gives a hook whose CraftedId sits under weapon:, but it sets no
            // PossibleItemAuras.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:grappling_hook",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:copper_bar", Amount = 1 },

                    },
                LevelRequirement = 1,
                RequiredProgress = 50,
                Experience = 10,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "weapon:hook" },

            });
            // The only recipe here that uses wood planks. It asks for level 1 even though it uses
            // bronze bars, which need level 2 to make.
            BlacksmithRecipes.Add(new WorkRecipeModel
            {
                Id = "recipe:bronze_cart",
                FuelSourceRequirements = new FuelSourceRequirements { Active = true },
                ItemIngredients = new[]
                {
                        new ItemAmount { ItemId = "material:bronze_bar", Amount = 2 },
                        new ItemAmount { ItemId = "material:wood_stick", Amount = 4 },
                        new ItemAmount { ItemId = "material:wood_plank", Amount = 4 },


                    },
                LevelRequirement = 1,
                RequiredProgress = 50,
                Experience = 25,
                Output = new WorkOutputModel { Type = WorkOrderType.Item, Amount = 1, CraftedId = "placeable:cart:1" },

            });
        }
    }
}
