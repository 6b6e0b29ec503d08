/*
 * Fills a caller-supplied list with the leatherworker's crafting recipes, one WorkRecipeModel per
 * Add call, in the order written. Each recipe names the item ids and amounts it consumes, a level
 * requirement, a progress target, the experience it grants, and the item and count it produces.
 * Three aura tables are built first and shared by reference among the recipes that set
 * PossibleItemAuras; recipes that set none simply leave that property out. Many recipes consume
 * items that other recipes here produce, such as cured hide, bonesplint, ember cloth and
 * lower-tier armor or weapons, so the list forms crafting chains from raw materials up to upgraded
 * gear.
 */
namespace Shared.Data;

using Shared;
using Shared.Data.DataModels;
using Shared.Models;
using Shared.Models.Items;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Shared.Models.Quests;
using System.Text.Json;
using Shared.Models.Auras;
using Shared.Text;



public partial class SharedDataSetup
{
    /// <summary>
    /// Appends every recipe to LeatherworkerRecipes without clearing it first or checking for
    /// duplicate Ids, so calling it twice on the same list adds each recipe twice. A null list
    /// throws NullReferenceException at the first Add. Nothing is returned; the caller's list is
    /// the only output, and its order matches the order of the Add calls below.
    /// </summary>
    public static void SetupLeatherworkerRecipes(List<WorkRecipeModel> LeatherworkerRecipes)
    {

        // Maps each aura tier to the aura ids that armor can roll at that tier. Normal maps to
        // null rather than to an empty list, so reading the Normal entry yields null. This one
        // dictionary instance is assigned to many armor recipes, so changing its contents at
        // runtime would change them for all of those recipes at once.
        var armorAuras = new Dictionary<ItemAuraTier, List<string>>
        {
            { ItemAuraTier.Normal, null },
            { ItemAuraTier.Common, ["item_aura:armor:pristine", "item_aura:armor:bulwark", "item_aura:armor:hardened"] },
            { ItemAuraTier.Uncommon, ["item_aura:armor:anti-hex", "item_aura:armor:masterwork"] },
            { ItemAuraTier.Rare, ["item_aura:armor:legendary"] }
        };

        // Holds the same Common, Uncommon and Rare lists as armorAuras but has no Normal key at
        // all, so looking up Normal finds no entry instead of finding null. Only the three
        // feathered armor recipes use it. Its lists are separate List instances from those in
        // armorAuras, so editing one table leaves the other unchanged.
        var armorAurasWithoutNormal = new Dictionary<ItemAuraTier, List<string>>
        {
            { ItemAuraTier.Common, ["item_aura:armor:pristine", "item_aura:armor:bulwark", "item_aura:armor:hardened"] },
            { ItemAuraTier.Uncommon, ["item_aura:armor:anti-hex", "item_aura:armor:masterwork"] },
            { ItemAuraTier.Rare, ["item_aura:armor:legendary"] }
        };

        // Ranged-weapon counterpart of armorAuras, with the same four tiers, Normal mapped to
        // null, and ranged aura ids in the other three. It is shared by reference among the bow
        // and crossbow recipes that set PossibleItemAuras: copper, bronze, iron and silver bows,
        // the feathered bow, and the wood, copper, bronze, iron and silver crossbows.
        var rangedAuras = new Dictionary<ItemAuraTier, List<string>>
        {
            { ItemAuraTier.Normal, null },
            { ItemAuraTier.Common, ["item_aura:ranged:sharpened", "item_aura:ranged:swift", "item_aura:ranged:forceful"] },
            { ItemAuraTier.Uncommon, ["item_aura:ranged:pristine", "item_aura:ranged:masterwork"] },
            { ItemAuraTier.Rare, ["item_aura:ranged:legendary"] }
        };


        // Takes one leather and gives one leather back, so the material count is unchanged, while
        // granting 1000000 experience after a progress target of 1. It is the only recipe in this
        // method that sets Name and Icon.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:cheat_lw:0",
            ItemIngredients = [
                new(){ItemId = "material:leather", Amount = 1},
            ],
            LevelRequirement = 1,
            Name = "Bear Fur (XP Cheat)",
            Icon = "leather",
            RequiredProgress = 1,
            Experience = 1000000,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "material:leather"
            }
        });
        // Turns two leather into one quiver at level 1. Its 40 progress target is shorter than the
        // 60 most recipes use, and it sets no aura table.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:leather:quiver",
            ItemIngredients = [
                new(){ItemId = "material:leather", Amount = 2},
            ],
            LevelRequirement = 1,
            RequiredProgress = 40,
            Experience = 10,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:leather:quiver"
            }
        });


        // Turns two leather into one cured hide. Cured hide feeds many later recipes, such as
        // bonesplint, thick leather, feathered, bearserker, velites, druid and firescale gear, so
        // each cured hide in those recipes costs two leather. For example, two cured hide cost
        // four leather.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:cured_hide",
            ItemIngredients = [
                new(){ItemId = "material:leather", Amount = 2},
            ],
            LevelRequirement = 1,
            RequiredProgress = 60,
            Experience = 10,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "material:cured_hide"
            }
        });

        // Combines five bone, two cursed bone and one cured hide and yields two bonesplint, one of
        // the few outputs here with Amount above 1. Bonesplint feeds the bonesplint and spectral
        // armor sets. For example, a spectral chest needs four bonesplint, which takes two crafts:
        // 10 bone, 4 cursed bone and 2 cured hide, so 4 leather in all.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:bonesplint",
            ItemIngredients = [
                new(){ItemId = "material:bone", Amount = 5},
                new(){ItemId = "material:cursed_bone", Amount = 2},
                new(){ItemId = "material:cured_hide", Amount = 1},
            ],
            LevelRequirement = 4,
            RequiredProgress = 40,
            Experience = 14,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 2,
                CraftedId = "material:bonesplint"
            }
        });

        // Turns two ember orchid into one ember cloth. Ember cloth is an ingredient of the augur
        // armor set, the firescale satchel and the mechanicus armor, so this recipe gates all of
        // them. For example, an augur chest needs seven ember cloth, which means fourteen ember
        // orchid.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:ember_hemp",
            ItemIngredients = [
                new(){ItemId = "material:ember_orchid", Amount = 2},
            ],
            LevelRequirement = 5,
            RequiredProgress = 60,
            Experience = 20,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "material:ember_cloth"
            }
        });

        // First bow tier: three wood sticks and two copper bars make one copper bow at level 2.
        // Besides being gear itself, a copper bow is consumed whole by the feathered bow recipe.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:copper_bow",
            ItemIngredients = [
                new(){ItemId = "material:wood_stick", Amount = 3},
                new(){ItemId = "material:copper_bar", Amount = 2},
            ],
            LevelRequirement = 2,
            RequiredProgress = 60,
            Experience = 10,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:copper:bow"
            },
            PossibleItemAuras = rangedAuras
        });

        // Bronze bow, level 4, 4 sticks and 2 bronze bars, 15 experience, with ranged auras like
        // the copper bow.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:bronze_bow",
            ItemIngredients = [
                new(){ItemId = "material:wood_stick", Amount = 4},
                new(){ItemId = "material:bronze_bar", Amount = 2},
            ],
            LevelRequirement = 4,
            RequiredProgress = 60,
            Experience = 15,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:bronze:bow"
            },
            PossibleItemAuras = rangedAuras
        });

        // Iron bow, level 7. An iron bow is consumed whole by both the silver bow and the
        // mechanicus bow recipes, so each of those costs the iron bow's four sticks and two iron
        // bars on top of its own ingredients.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:iron_bow",
            ItemIngredients = [
                new(){ItemId = "material:wood_stick", Amount = 4},
                new(){ItemId = "material:iron_bar", Amount = 2},
            ],
            LevelRequirement = 7,
            RequiredProgress = 60,
            Experience = 20,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:iron:bow"
            },
            PossibleItemAuras = rangedAuras
        });

        // Upgrades an existing iron bow instead of starting from sticks. Counting the iron bow,
        // one silver bow costs 4 sticks, 2 iron bars and 2 silver bars, and the two crafts
        // together grant 20 + 30 = 50 experience. Its level requirement of 9 is above the iron
        // bow's 7.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:silver_bow",
            ItemIngredients = [
                new(){ItemId = "weapon:iron:bow", Amount = 1},
                new(){ItemId = "material:silver_bar", Amount = 2},
            ],
            LevelRequirement = 9,
            RequiredProgress = 60,
            Experience = 30,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:silver:bow"
            },
            PossibleItemAuras = rangedAuras
        });



        // Lowest crossbow tier, level 1, made only from wood: two sticks and two planks. Unlike
        // the metal crossbows below, it uses no bar.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:crossbow_wood",
            ItemIngredients = [
                new(){ItemId = "material:wood_stick", Amount = 2},
                new(){ItemId = "material:wood_plank", Amount = 2},
            ],
            LevelRequirement = 1,
            RequiredProgress = 60,
            Experience = 10,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:wood:crossbow"
            },
            PossibleItemAuras = rangedAuras
        });

        // Copper crossbow: two sticks and one copper bar, one bar fewer than the copper bow needs.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:crossbow_copper",
            ItemIngredients = [
                new(){ItemId = "material:wood_stick", Amount = 2},
                new(){ItemId = "material:copper_bar", Amount = 1},
            ],
            LevelRequirement = 2,
            RequiredProgress = 60,
            Experience = 10,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:copper:crossbow"
            },
            PossibleItemAuras = rangedAuras
        });

        // Bronze crossbow, level 4. It is also the base item consumed by the tectonic crossbow
        // recipe.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:crossbow_bronze",
            ItemIngredients = [
                new(){ItemId = "material:wood_stick", Amount = 2},
                new(){ItemId = "material:bronze_bar", Amount = 1},
            ],
            LevelRequirement = 4,
            RequiredProgress = 60,
            Experience = 15,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:bronze:crossbow"
            },
            PossibleItemAuras = rangedAuras
        });

        // Iron crossbow at level 5, two levels below the iron bow's 7. It is consumed by the
        // silver crossbow recipe.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:crossbow_iron",
            ItemIngredients = [
                new(){ItemId = "material:wood_stick", Amount = 2},
                new(){ItemId = "material:iron_bar", Amount = 1},
            ],
            LevelRequirement = 5,
            RequiredProgress = 60,
            Experience = 20,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:iron:crossbow"
            },
            PossibleItemAuras = rangedAuras
        });

        // Consumes one iron crossbow plus one silver bar. Counting the iron crossbow, the total is
        // 2 sticks, 1 iron bar and 1 silver bar, with 20 + 30 = 50 experience across both crafts.
        // Level requirement 8.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:crossbow_silver",
            ItemIngredients = [
                new(){ItemId = "weapon:iron:crossbow", Amount = 1},
                new(){ItemId = "material:silver_bar", Amount = 1},
            ],
            LevelRequirement = 8,
            RequiredProgress = 60,
            Experience = 30,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:silver:crossbow"
            },
            PossibleItemAuras = rangedAuras
        });



        // Leather chest armor made from four raw leather, with LevelRequirement 0 like the other
        // plain leather pieces, the bed and the tent. The chest from this recipe is consumed by
        // both the velites chest and the druid chest recipes.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:leather_armor",
            ItemIngredients = [
                new(){ItemId = "material:leather", Amount = 4},
            ],
            LevelRequirement = 0,
            RequiredProgress = 60,
            Experience = 10,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:leather:chest"
            },
            PossibleItemAuras = armorAuras
        });
        // Leather legs, two leather. Consumed by the velites and druid leg recipes.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:leather_leg_armor",
            ItemIngredients = [
                new(){ItemId = "material:leather", Amount = 2},
            ],
            LevelRequirement = 0,
            RequiredProgress = 60,
            Experience = 10,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:leather:legs"
            },
            PossibleItemAuras = armorAuras
        });
        // Leather head, two leather. Consumed by the velites and druid head recipes.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:leather_head_armor",
            ItemIngredients = [
                new(){ItemId = "material:leather", Amount = 2},
            ],
            LevelRequirement = 0,
            RequiredProgress = 60,
            Experience = 10,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:leather:head"
            },
            PossibleItemAuras = armorAuras
        });
        // Furniture rather than gear: 2 leather, 2 wool and 1 wheat make one leather bed with 16
        // experience. It sets no aura table.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:leather_bed",
            ItemIngredients = [
                new(){ItemId = "material:leather", Amount = 2},
                new(){ItemId = "material:wool", Amount = 2},
                new(){ItemId = "material:wheat", Amount = 1},
            ],
            LevelRequirement = 0,
            RequiredProgress = 60,
            Experience = 16,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "furniture:leather_bed"
            }
        });
        // Player tent from 5 leather and 5 sticks. Its 160 progress target is the largest in this
        // method, while its experience is 20.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:player_tent",
            ItemIngredients = [
                new(){ItemId = "material:leather", Amount = 5},
                new(){ItemId = "material:wood_stick", Amount = 5},
            ],
            LevelRequirement = 0,
            RequiredProgress = 160,
            Experience = 20,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "furniture:player_tent"
            }
        });

        // Novice scroll from two leather at level 1. The output id sits under weapon: but the
        // recipe sets no aura table, unlike the bows and crossbows.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:scroll:novice",
            ItemIngredients = [
                new(){ItemId = "material:leather", Amount = 2},
            ],
            LevelRequirement = 1,
            RequiredProgress = 60,
            Experience = 10,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:novice:scroll"
            },
        });

        // Thick leather chest: 4 leather, 2 cured hide and 5 copper nails, which comes to 8
        // leather once the cured hide is counted. The result is consumed by the bearserker chest
        // recipe.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:thick_leather_armor",
            ItemIngredients = [
                new(){ItemId = "material:leather", Amount = 4},
                new(){ItemId = "material:cured_hide", Amount = 2},
                new(){ItemId = "material:copper_nails", Amount = 5},
            ],
            LevelRequirement = 2,
            RequiredProgress = 60,
            Experience = 10,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:thick_leather:chest"
            },
            PossibleItemAuras = armorAuras
        });
        // Thick leather legs take one cured hide where the head and chest take two, so this piece
        // costs 2 + 2 = 4 leather in total, plus five copper nails.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:thick_leather_leg_armor",
            ItemIngredients = [
                new(){ItemId = "material:leather", Amount = 2},
                new(){ItemId = "material:cured_hide", Amount = 1},
                new(){ItemId = "material:copper_nails", Amount = 5},
            ],
            LevelRequirement = 2,
            RequiredProgress = 60,
            Experience = 10,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:thick_leather:legs"
            },
            PossibleItemAuras = armorAuras
        });
        // Thick leather head: 2 leather, 2 cured hide and 5 copper nails, so 6 leather in total.
        // Consumed by the bearserker head recipe.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:thick_leather_head_armor",
            ItemIngredients = [
                new(){ItemId = "material:leather", Amount = 2},
                new(){ItemId = "material:cured_hide", Amount = 2},
                new(){ItemId = "material:copper_nails", Amount = 5},
            ],

            LevelRequirement = 2,
            RequiredProgress = 60,
            Experience = 10,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:thick_leather:head"
            },
            PossibleItemAuras = armorAuras
        });


        // Camillus head, chest and legs, together with the wool scroll below, all use exactly the
        // same ingredients, 2 wool and 5 copper needles, at the same level and experience. They
        // differ only in the item they produce and in whether an aura table is set.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:camillus_head",
            ItemIngredients = [
                new(){ItemId = "material:wool", Amount = 2},
                new(){ItemId = "material:copper_needle", Amount = 5},
            ],
            LevelRequirement = 2,
            RequiredProgress = 60,
            Experience = 10,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:camillus:head"
            },
            PossibleItemAuras = armorAuras
        });
        // Camillus chest: same inputs as the head piece, even though chest pieces in most other
        // sets cost more.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:camillus_chest",
            ItemIngredients = [
                new(){ItemId = "material:wool", Amount = 2},
                new(){ItemId = "material:copper_needle", Amount = 5},
            ],
            LevelRequirement = 2,
            RequiredProgress = 60,
            Experience = 10,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:camillus:chest"
            },
            PossibleItemAuras = armorAuras
        });
        // Camillus legs, again 2 wool and 5 copper needles.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:camillus_legs",
            ItemIngredients = [
                new(){ItemId = "material:wool", Amount = 2},
                new(){ItemId = "material:copper_needle", Amount = 5},
            ],
            LevelRequirement = 2,
            RequiredProgress = 60,
            Experience = 10,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:camillus:legs"
            },
            PossibleItemAuras = armorAuras
        });
        // Wool scroll with the camillus ingredients but no aura table. It is the base item
        // consumed by the minerva scroll recipe.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:scroll:wool",
            ItemIngredients = [
                new(){ItemId = "material:wool", Amount = 2},
                new(){ItemId = "material:copper_needle", Amount = 5},
            ],
            LevelRequirement = 2,
            RequiredProgress = 60,
            Experience = 10,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:wool:scroll"
            },
        });


        // Upgrades a copper bow with one guardians talon and two guardians feathers into a
        // feathered bow at level 2, with 23 experience. Counting the copper bow, the total is 3
        // sticks and 2 copper bars plus the guardian drops.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:feathered_bow",
            ItemIngredients = [
                new(){ItemId = "weapon:copper:bow", Amount = 1},
                new(){ItemId = "material:guardians_talon", Amount = 1},
                new(){ItemId = "material:guardians_feather", Amount = 2},
            ],
            LevelRequirement = 2,
            RequiredProgress = 60,
            Experience = 23,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:feathered:bow"
            },
            PossibleItemAuras = rangedAuras
        });
        // Consumes a wool scroll, one guardians feather and one leather, and produces the item
        // weapon:feathered:scroll. With the wool scroll counted, it costs 2 wool, 5 copper
        // needles, 1 feather and 1 leather. No aura table is set.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:scroll:minerva",
            ItemIngredients = [
                new(){ItemId = "weapon:wool:scroll", Amount = 1},
                new(){ItemId = "material:guardians_feather", Amount = 1},
                new(){ItemId = "material:leather", Amount = 1},
            ],
            LevelRequirement = 2,
            RequiredProgress = 60,
            Experience = 23,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:feathered:scroll"
            },
        });

        // Feathered head armor uses armorAurasWithoutNormal, the table without a Normal key, as do
        // the feathered chest and legs. 2 cured hide (4 leather) plus 1 guardians feather.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:feathered_head_armor",
            ItemIngredients = [
                new(){ItemId = "material:cured_hide", Amount = 2},
                new(){ItemId = "material:guardians_feather", Amount = 1},
            ],
            LevelRequirement = 2,
            RequiredProgress = 60,
            Experience = 26,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:feathered:head"
            },
            PossibleItemAuras = armorAurasWithoutNormal
        });
        // Feathered chest: 3 cured hide (6 leather) and 2 guardians feathers, with 26 experience
        // like the other two feathered pieces.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:feathered_chest_armor",
            ItemIngredients = [
                new(){ItemId = "material:cured_hide", Amount = 3},
                new(){ItemId = "material:guardians_feather", Amount = 2},
            ],
            LevelRequirement = 2,
            RequiredProgress = 60,
            Experience = 26,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:feathered:chest"
            },
            PossibleItemAuras = armorAurasWithoutNormal
        });
        // Feathered legs use the same ingredients as the feathered head: 2 cured hide and 1
        // feather.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:feathered_leg_armor",
            ItemIngredients = [
                new(){ItemId = "material:cured_hide", Amount = 2},
                new(){ItemId = "material:guardians_feather", Amount = 1},
            ],
            LevelRequirement = 2,
            RequiredProgress = 60,
            Experience = 26,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:feathered:legs"
            },
            PossibleItemAuras = armorAurasWithoutNormal
        });

        // First step of the javelin chain: two flint shards give five pilum heads. The progress
        // target of 15 and the 5 experience are both low next to most recipes here.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:flint_javelin_head",
            ItemIngredients = [
                new(){ItemId = "material:flint_shard", Amount = 2},
            ],
            LevelRequirement = 1,
            RequiredProgress = 15,
            Experience = 5,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 5,
                CraftedId = "material:flint:pilum_head"
            },
        });
        // Uses five pilum heads and five sticks to make five javelins, so one head craft exactly
        // feeds one javelin craft. Five javelins cost 2 flint shards and 5 sticks in all, with 15
        // + 15 = 30 progress and 5 + 2 = 7 experience.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:flint_javelin",
            ItemIngredients = [
                new(){ItemId = "material:flint:pilum_head", Amount = 5},
                new(){ItemId = "material:wood_stick", Amount = 5},
            ],
            LevelRequirement = 1,
            RequiredProgress = 15,
            Experience = 2,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 5,
                CraftedId = "ammo:flint:javelin"
            },
        });


        // Fallen cape trinket from 2 wool and 4 bone. The output id comes from the ItemIds
        // constant rather than a string literal, as with the barkback and bedouin cloak.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:trinket:fallen_cape",
            ItemIngredients = [
                new(){ItemId = "material:wool", Amount = 2},
                new(){ItemId = "material:bone", Amount = 4},
            ],
            LevelRequirement = 1,
            RequiredProgress = 60,
            Experience = 15,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = ItemIds.FallenCape
            },
        });

        // Bearserker head consumes a thick leather head and two more cured hide. With the thick
        // leather head counted, that is 4 cured hide, 2 leather and 5 copper nails, or 10 leather
        // in all. No aura table is set on any bearserker armor piece.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:bearserker_head",
            ItemIngredients = [
                new(){ItemId = "armor:thick_leather:head", Amount = 1},
                new(){ItemId = "material:cured_hide", Amount = 2},
            ],
            LevelRequirement = 3,
            RequiredProgress = 60,
            Experience = 17,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:bearserker:head"
            },
        });
        // Bearserker chest: thick leather chest plus 4 cured hide. That is 6 cured hide, 4 leather
        // and 5 copper nails in all, which comes to 16 leather.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:bearserker_chest",
            ItemIngredients = [
                new(){ItemId = "armor:thick_leather:chest", Amount = 1},
                new(){ItemId = "material:cured_hide", Amount = 4},
            ],
            LevelRequirement = 3,
            RequiredProgress = 60,
            Experience = 17,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:bearserker:chest"
            },
        });
        // Bearserker legs: thick leather legs plus 2 cured hide, so 3 cured hide and 2 leather, 8
        // leather in all, plus 5 copper nails.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:bearserker_legs",
            ItemIngredients = [
                new(){ItemId = "armor:thick_leather:legs", Amount = 1},
                new(){ItemId = "material:cured_hide", Amount = 2},
            ],
            LevelRequirement = 3,
            RequiredProgress = 60,
            Experience = 17,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:bearserker:legs"
            },
        });
        // Bearserker cloak from two cured hide alone. Unlike the three bearserker armor pieces
        // above, it sets armorAuras.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:bearserker_cloak",
            ItemIngredients = [
                new(){ItemId = "material:cured_hide", Amount = 2},
            ],
            LevelRequirement = 3,
            RequiredProgress = 60,
            Experience = 15,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "back:bearserker"
            },
            PossibleItemAuras = armorAuras
        });



        // Velites head consumes a plain leather head and two cured hide, the same inputs as the
        // druid head below. The two recipes use identical ingredients and differ only in output.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:velites_head",
            ItemIngredients = [
                new(){ItemId = "armor:leather:head", Amount = 1},
                new(){ItemId = "material:cured_hide", Amount = 2},
            ],
            LevelRequirement = 3,
            RequiredProgress = 60,
            Experience = 17,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:velites:head"
            },
            PossibleItemAuras = armorAuras
        });
        // Velites chest: leather chest plus 4 cured hide, so 4 + 8 = 12 leather in all.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:velites_chest",
            ItemIngredients = [
                new(){ItemId = "armor:leather:chest", Amount = 1},
                new(){ItemId = "material:cured_hide", Amount = 4},
            ],
            LevelRequirement = 3,
            RequiredProgress = 60,
            Experience = 17,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:velites:chest"
            },
            PossibleItemAuras = armorAuras
        });
        // Velites legs: leather legs plus 2 cured hide, so 2 + 4 = 6 leather in all.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:velites_legs",
            ItemIngredients = [
                new(){ItemId = "armor:leather:legs", Amount = 1},
                new(){ItemId = "material:cured_hide", Amount = 2},
            ],
            LevelRequirement = 3,
            RequiredProgress = 60,
            Experience = 17,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:velites:legs"
            },
            PossibleItemAuras = armorAuras
        });
        // Consumes a copper spear, which no recipe in this method produces, plus two cured hide.
        // No aura table is set.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:velites_spear",
            ItemIngredients = [
                new(){ItemId = "weapon:copper:spear", Amount = 1},
                new(){ItemId = "material:cured_hide", Amount = 2},
            ],
            LevelRequirement = 3,
            RequiredProgress = 60,
            Experience = 17,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:velites:spear"
            },
        });

        // Druid head: same inputs as the velites head, with a different output.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:druid_head",
            ItemIngredients = [
                new(){ItemId = "armor:leather:head", Amount = 1},
                new(){ItemId = "material:cured_hide", Amount = 2},
            ],
            LevelRequirement = 3,
            RequiredProgress = 60,
            Experience = 17,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:druid:head"
            },
            PossibleItemAuras = armorAuras
        });
        // Druid chest: leather chest plus 4 cured hide, matching the velites chest.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:druid_chest",
            ItemIngredients = [
                new(){ItemId = "armor:leather:chest", Amount = 1},
                new(){ItemId = "material:cured_hide", Amount = 4},
            ],
            LevelRequirement = 3,
            RequiredProgress = 60,
            Experience = 17,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:druid:chest"
            },
            PossibleItemAuras = armorAuras
        });
        // Druid legs: leather legs plus 2 cured hide, matching the velites legs.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:druid_legs",
            ItemIngredients = [
                new(){ItemId = "armor:leather:legs", Amount = 1},
                new(){ItemId = "material:cured_hide", Amount = 2},
            ],
            LevelRequirement = 3,
            RequiredProgress = 60,
            Experience = 17,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:druid:legs"
            },
            PossibleItemAuras = armorAuras
        });

        // Barkback trinket from 2 wool, 2 sticks and 4 tree seeds. Its output comes from the
        // ItemIds constant, and no aura table is set.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:trinket:barkback",
            ItemIngredients = [
                new(){ItemId = "material:wool", Amount = 2},
                new(){ItemId = "material:wood_stick", Amount = 2},
                new(){ItemId = "seed:tree", Amount = 4},
            ],
            LevelRequirement = 3,
            RequiredProgress = 60,
            Experience = 15,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = ItemIds.BarkBack
            },

        });

        // Chitin head from 4 chitin and 5 bronze nails. The chitin set scales only the chitin
        // count by piece: 4 head, 6 chest, 5 legs, always with 5 nails. Chitin pieces are consumed
        // by the scorpio recipes.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:chitin_head_armor",
            ItemIngredients = [
                new(){ItemId = "material:chitin", Amount = 4},
                new(){ItemId = "material:bronze_nails", Amount = 5},
            ],
            LevelRequirement = 4,
            RequiredProgress = 60,
            Experience = 17,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:chitin:head"
            },
            PossibleItemAuras = armorAuras
        });
        // Chitin chest, 6 chitin, the largest chitin amount of the set.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:chitin_chest_armor",
            ItemIngredients = [
                new(){ItemId = "material:chitin", Amount = 6},
                new(){ItemId = "material:bronze_nails", Amount = 5},
            ],
            LevelRequirement = 4,
            RequiredProgress = 60,
            Experience = 17,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:chitin:chest"
            },
            PossibleItemAuras = armorAuras
        });
        // Chitin legs, 5 chitin.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:chitin_leg_armor",
            ItemIngredients = [
                new(){ItemId = "material:chitin", Amount = 5},
                new(){ItemId = "material:bronze_nails", Amount = 5},
            ],
            LevelRequirement = 4,
            RequiredProgress = 60,
            Experience = 17,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:chitin:legs"
            },
            PossibleItemAuras = armorAuras
        });



        // Cultus head from 5 linen and 5 bronze needles. The set scales linen 5, 7 and 6 for head,
        // chest and legs, and its pieces are consumed by the mirage recipes.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:cultus_head",
            ItemIngredients = [
                new(){ItemId = "material:linen", Amount = 5},
                new(){ItemId = "material:bronze_needle", Amount = 5},
            ],
            LevelRequirement = 4,
            RequiredProgress = 60,
            Experience = 15,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:cultus:head"
            },
            PossibleItemAuras = armorAuras
        });
        // Cultus chest, 7 linen.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:cultus_chest",
            ItemIngredients = [
                new(){ItemId = "material:linen", Amount = 7},
                new(){ItemId = "material:bronze_needle", Amount = 5},
            ],
            LevelRequirement = 4,
            RequiredProgress = 60,
            Experience = 15,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:cultus:chest"
            },
            PossibleItemAuras = armorAuras
        });
        // Cultus legs, 6 linen.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:cultus_legs",
            ItemIngredients = [
                new(){ItemId = "material:linen", Amount = 6},
                new(){ItemId = "material:bronze_needle", Amount = 5},
            ],
            LevelRequirement = 4,
            RequiredProgress = 60,
            Experience = 15,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:cultus:legs"
            },
            PossibleItemAuras = armorAuras
        });
        // Linen scroll: 4 linen and a single bronze needle, with 17 experience, 2 more than the
        // cultus armor pieces.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:scroll:linen",
            ItemIngredients = [
                new(){ItemId = "material:linen", Amount = 4},
                new(){ItemId = "material:bronze_needle", Amount = 1},
            ],
            LevelRequirement = 4,
            RequiredProgress = 60,
            Experience = 17,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:linen:scroll"
            },
        });



        // Scorpio head consumes a chitin head plus 5 poison glands. Counting the chitin head, that
        // is 4 chitin, 5 bronze nails and 5 glands, with 17 + 24 = 41 experience across both
        // crafts.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:scorpio_head",
            ItemIngredients = [
                new(){ItemId = "material:poison_gland", Amount = 5},
                new(){ItemId = "armor:chitin:head", Amount = 1},
            ],
            LevelRequirement = 4,
            RequiredProgress = 60,
            Experience = 24,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:scorpio:head"
            },
            PossibleItemAuras = armorAuras
        });
        // Scorpio chest: chitin chest plus 8 poison glands, so 6 chitin, 5 nails and 8 glands in
        // all.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:scorpio_chest",
            ItemIngredients = [
                new(){ItemId = "material:poison_gland", Amount = 8},
                new(){ItemId = "armor:chitin:chest", Amount = 1},
            ],
            LevelRequirement = 4,
            RequiredProgress = 60,
            Experience = 24,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:scorpio:chest"
            },
            PossibleItemAuras = armorAuras
        });
        // Scorpio legs: chitin legs plus 7 poison glands.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:scorpio_legs",
            ItemIngredients = [
                new(){ItemId = "material:poison_gland", Amount = 7},
                new(){ItemId = "armor:chitin:legs", Amount = 1},
            ],
            LevelRequirement = 4,
            RequiredProgress = 60,
            Experience = 24,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:scorpio:legs"
            },
            PossibleItemAuras = armorAuras
        });




        // Mirage head consumes a cultus head plus 5 aloe vera. In total that is 5 linen, 5 bronze
        // needles and 5 aloe vera, with 15 + 22 = 37 experience.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:mirage_head",
            ItemIngredients = [
                new(){ItemId = "material:aloe_vera", Amount = 5},
                new(){ItemId = "armor:cultus:head", Amount = 1},
            ],
            LevelRequirement = 4,
            RequiredProgress = 60,
            Experience = 22,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:mirage:head"
            },
            PossibleItemAuras = armorAuras
        });
        // Mirage chest: cultus chest plus 8 aloe vera.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:mirage_chest",
            ItemIngredients = [
                new(){ItemId = "material:aloe_vera", Amount = 8},
                new(){ItemId = "armor:cultus:chest", Amount = 1},
            ],
            LevelRequirement = 4,
            RequiredProgress = 60,
            Experience = 22,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:mirage:chest"
            },
            PossibleItemAuras = armorAuras
        });
        // Mirage legs: cultus legs plus 7 aloe vera.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:mirage_legs",
            ItemIngredients = [
                new(){ItemId = "material:aloe_vera", Amount = 7},
                new(){ItemId = "armor:cultus:legs", Amount = 1},
            ],
            LevelRequirement = 4,
            RequiredProgress = 60,
            Experience = 22,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:mirage:legs"
            },
            PossibleItemAuras = armorAuras
        });

        // Bedouin cloak from 2 linen, 4 grapes and 4 aloe vera, one of the few recipes that
        // consumes a food: item id. Its output comes from the ItemIds constant.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:trinket:bedouin_cloak",
            ItemIngredients = [
                new(){ItemId = "material:linen", Amount = 2},
                new(){ItemId = "food:grape", Amount = 4},
                new(){ItemId = "material:aloe_vera", Amount = 4},
            ],
            LevelRequirement = 4,
            RequiredProgress = 60,
            Experience = 22,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = ItemIds.BedouinCloak
            },
        });

        // Upgrades a bronze crossbow with 2 cyclops shards and 1 cyclops nail. Unlike the crossbow
        // it consumes, it sets no aura table.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:tectonic_crossbow",
            ItemIngredients = [
                new(){ItemId = "weapon:bronze:crossbow", Amount = 1},
                new(){ItemId = "material:cyclops_shard", Amount = 2},
                new(){ItemId = "material:cyclops_nail", Amount = 1},
            ],
            LevelRequirement = 4,
            RequiredProgress = 60,
            Experience = 23,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:tectonic:crossbow"
            },
        });

        // Firescale head: 5 firescale, 2 cured hide (4 leather) and 5 iron nails at level 5. The
        // set scales firescale 5, 7 and 6, while cured hide and nails stay the same. Pieces are
        // consumed by the pyroclast recipes.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:firescale_head_armor",
            ItemIngredients = [
                new(){ItemId = "material:firescale", Amount = 5},
                new(){ItemId = "material:cured_hide", Amount = 2},
                new(){ItemId = "material:iron_nails", Amount = 5},
            ],

            LevelRequirement = 5,
            RequiredProgress = 60,
            Experience = 22,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:firescale:head"
            },
            PossibleItemAuras = armorAuras
        });
        // Firescale chest, 7 firescale. It uses the same 2 cured hide as the head and legs.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:firescale_chest_armor",
            ItemIngredients = [
                new(){ItemId = "material:firescale", Amount = 7},
                new(){ItemId = "material:cured_hide", Amount = 2},
                new(){ItemId = "material:iron_nails", Amount = 5},
            ],

            LevelRequirement = 5,
            RequiredProgress = 60,
            Experience = 22,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:firescale:chest"
            },
            PossibleItemAuras = armorAuras
        });
        // Firescale legs, 6 firescale.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:firescale_leg_armor",
            ItemIngredients = [
                new(){ItemId = "material:firescale", Amount = 6},
                new(){ItemId = "material:cured_hide", Amount = 2},
                new(){ItemId = "material:iron_nails", Amount = 5},
            ],

            LevelRequirement = 5,
            RequiredProgress = 60,
            Experience = 22,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:firescale:legs"
            },
            PossibleItemAuras = armorAuras
        });



        // Augur head from 5 ember cloth (10 ember orchid) and 5 iron needles. The set scales ember
        // cloth 5, 7 and 6, and its pieces are consumed by the crystalline recipes.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:augur_head",
            ItemIngredients = [
                new(){ItemId = "material:ember_cloth", Amount = 5},
                new(){ItemId = "material:iron_needle", Amount = 5},
            ],
            LevelRequirement = 5,
            RequiredProgress = 60,
            Experience = 22,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:augur:head"
            },
            PossibleItemAuras = armorAuras
        });
        // Augur chest, 7 ember cloth, which is 14 ember orchid.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:augur_chest",
            ItemIngredients = [
                new(){ItemId = "material:ember_cloth", Amount = 7},
                new(){ItemId = "material:iron_needle", Amount = 5},
            ],
            LevelRequirement = 5,
            RequiredProgress = 60,
            Experience = 22,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:augur:chest"
            },
            PossibleItemAuras = armorAuras
        });
        // Augur legs, 6 ember cloth, which is 12 ember orchid.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:augur_legs",
            ItemIngredients = [
                new(){ItemId = "material:ember_cloth", Amount = 6},
                new(){ItemId = "material:iron_needle", Amount = 5},
            ],
            LevelRequirement = 5,
            RequiredProgress = 60,
            Experience = 22,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:augur:legs"
            },
            PossibleItemAuras = armorAuras
        });
        // Firescale satchel, a consumable: 3 firescale, 3 ember cloth and 1 iron needle, with 32
        // experience, more than the level-5 armor around it. No aura table is set.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:firescale_satchel",
            ItemIngredients = [
                new(){ItemId = "material:firescale", Amount = 3},
                new(){ItemId = "material:ember_cloth", Amount = 3},
                new(){ItemId = "material:iron_needle", Amount = 1},
            ],
            LevelRequirement = 5,
            RequiredProgress = 60,
            Experience = 32,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "consumable:firescale_satchel"
            }
        });




        // Pyroclast head consumes a firescale head plus 5 ember orchid. Counting the firescale
        // head, that is 5 firescale, 2 cured hide, 5 iron nails and 5 orchid, with 22 + 27 = 49
        // experience.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:pyroclast_head",
            ItemIngredients = [
                new(){ItemId = "material:ember_orchid", Amount = 5},
                new(){ItemId = "armor:firescale:head", Amount = 1},
            ],
            LevelRequirement = 6,
            RequiredProgress = 60,
            Experience = 27,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:pyroclast:head"
            },
            PossibleItemAuras = armorAuras
        });
        // Pyroclast chest: firescale chest plus 7 ember orchid.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:pyroclast_chest",
            ItemIngredients = [
                new(){ItemId = "material:ember_orchid", Amount = 7},
                new(){ItemId = "armor:firescale:chest", Amount = 1},
            ],
            LevelRequirement = 6,
            RequiredProgress = 60,
            Experience = 27,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:pyroclast:chest"
            },
            PossibleItemAuras = armorAuras
        });
        // Pyroclast legs: firescale legs plus 6 ember orchid.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:pyroclast_legs",
            ItemIngredients = [
                new(){ItemId = "material:ember_orchid", Amount = 6},
                new(){ItemId = "armor:firescale:legs", Amount = 1},
            ],
            LevelRequirement = 6,
            RequiredProgress = 60,
            Experience = 27,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:pyroclast:legs"
            },
            PossibleItemAuras = armorAuras
        });


        // Crystalline head consumes an augur head plus seven gems: 3 amethyst, 2 sapphire, 1
        // emerald and 1 ruby. All three crystalline pieces take the same gem set and differ only
        // in which augur piece they consume.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:crystalline_head",
            ItemIngredients = [
                new(){ItemId = "armor:augur:head", Amount = 1},
                new(){ItemId = "gem:amethyst", Amount = 3},
                new(){ItemId = "gem:sapphire", Amount = 2},
                new(){ItemId = "gem:emerald", Amount = 1},
                new(){ItemId = "gem:ruby", Amount = 1},
            ],
            LevelRequirement = 6,
            RequiredProgress = 60,
            Experience = 29,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:crystalline:head"
            },
            PossibleItemAuras = armorAuras
        });
        // Crystalline chest: augur chest plus the same seven gems. With the augur chest counted,
        // that is 7 ember cloth, or 14 orchid, and 5 iron needles as well.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:crystalline_chest",
            ItemIngredients = [
                new(){ItemId = "armor:augur:chest", Amount = 1},
                new(){ItemId = "gem:amethyst", Amount = 3},
                new(){ItemId = "gem:sapphire", Amount = 2},
                new(){ItemId = "gem:emerald", Amount = 1},
                new(){ItemId = "gem:ruby", Amount = 1},
            ],
            LevelRequirement = 6,
            RequiredProgress = 60,
            Experience = 29,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:crystalline:chest"
            },
            PossibleItemAuras = armorAuras
        });
        // Crystalline legs: augur legs plus the same gems.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:crystalline_legs",
            ItemIngredients = [
                new(){ItemId = "armor:augur:legs", Amount = 1},
                new(){ItemId = "gem:amethyst", Amount = 3},
                new(){ItemId = "gem:sapphire", Amount = 2},
                new(){ItemId = "gem:emerald", Amount = 1},
                new(){ItemId = "gem:ruby", Amount = 1},
            ],
            LevelRequirement = 6,
            RequiredProgress = 60,
            Experience = 29,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:crystalline:legs"
            },
            PossibleItemAuras = armorAuras
        });


        // Mechanicus head from 2 talos plates and 3 ember cloth at level 7, with 38 experience. No
        // mechanicus recipe sets an aura table.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:mechanicus_head",
            ItemIngredients = [
                new(){ItemId = "material:talos_plate", Amount = 2},
                new(){ItemId = "material:ember_cloth", Amount = 3},
            ],
            LevelRequirement = 7,
            RequiredProgress = 60,
            Experience = 38,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:mechanicus:head"
            },
        });
        // Mechanicus chest needs 4 ember cloth, one more than the head and legs, with the same 2
        // talos plates.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:mechanicus_chest",
            ItemIngredients = [
                new(){ItemId = "material:talos_plate", Amount = 2},
                new(){ItemId = "material:ember_cloth", Amount = 4},
            ],
            LevelRequirement = 7,
            RequiredProgress = 60,
            Experience = 38,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:mechanicus:chest"
            },
        });
        // Mechanicus legs, same ingredients as the head.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:mechanicus_legs",
            ItemIngredients = [
                new(){ItemId = "material:talos_plate", Amount = 2},
                new(){ItemId = "material:ember_cloth", Amount = 3},
            ],
            LevelRequirement = 7,
            RequiredProgress = 60,
            Experience = 38,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:mechanicus:legs"
            },
        });
        // Consumes an iron bow plus one talos bolt and one talos plate. The iron bow is required
        // at level 7, which matches this recipe's own level, and this bow sets no aura table.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:mechanicus_bow",
            ItemIngredients = [
                new(){ItemId = "material:talos_bolt", Amount = 1},
                new(){ItemId = "material:talos_plate", Amount = 1},
                new(){ItemId = "weapon:iron:bow", Amount = 1},
            ],
            LevelRequirement = 7,
            RequiredProgress = 60,
            Experience = 38,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "weapon:mechanicus:bow"
            },
        });

        // Spectral head from 2 bonesplint and 2 spectral leather at level 8. Two bonesplint come
        // from one bonesplint craft, so the head costs 5 bone, 2 cursed bone and 1 cured hide for
        // its bonesplint.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:spectral_head_armor",
            ItemIngredients = [
                new(){ItemId = "material:bonesplint", Amount = 2},
                new(){ItemId = "material:spectral_leather", Amount = 2},
            ],
            LevelRequirement = 8,
            RequiredProgress = 60,
            Experience = 32,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:spectral:head"
            },
            PossibleItemAuras = armorAuras
        });
        // Spectral chest doubles the head: 4 bonesplint, which takes two bonesplint crafts, and 4
        // spectral leather.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:spectral_chest_armor",
            ItemIngredients = [
                new(){ItemId = "material:bonesplint", Amount = 4},
                new(){ItemId = "material:spectral_leather", Amount = 4},
            ],
            LevelRequirement = 8,
            RequiredProgress = 60,
            Experience = 32,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:spectral:chest"
            },
            PossibleItemAuras = armorAuras
        });
        // Spectral legs, same amounts as the head.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:spectral_leg_armor",
            ItemIngredients = [
                new(){ItemId = "material:bonesplint", Amount = 2},
                new(){ItemId = "material:spectral_leather", Amount = 2},
            ],
            LevelRequirement = 8,
            RequiredProgress = 60,
            Experience = 32,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:spectral:legs"
            },
            PossibleItemAuras = armorAuras
        });


        // Flamines head from 1 ethereal and 2 rome fragments. The set keeps rome fragments at 2
        // and varies ethereal 1, 4 and 2 across head, chest and legs.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:flamines_head",
            ItemIngredients = [
                new(){ItemId = "material:ethereal", Amount = 1},
                new(){ItemId = "material:rome_fragment", Amount = 2},
            ],
            LevelRequirement = 8,
            RequiredProgress = 60,
            Experience = 32,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:flamines_minor:head"
            },
            PossibleItemAuras = armorAuras
        });
        // Flamines chest, 4 ethereal.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:flamines_chest",
            ItemIngredients = [
                new(){ItemId = "material:ethereal", Amount = 4},
                new(){ItemId = "material:rome_fragment", Amount = 2},
            ],
            LevelRequirement = 8,
            RequiredProgress = 60,
            Experience = 32,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:flamines_minor:chest"
            },
            PossibleItemAuras = armorAuras
        });
        // Flamines legs, 2 ethereal.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:flamines_legs",
            ItemIngredients = [
                new(){ItemId = "material:ethereal", Amount = 2},
                new(){ItemId = "material:rome_fragment", Amount = 2},
            ],
            LevelRequirement = 8,
            RequiredProgress = 60,
            Experience = 32,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:flamines_minor:legs"
            },
            PossibleItemAuras = armorAuras
        });


        // Bonesplint head at level 4 with 4 bonesplint and 5 bronze nails. Four bonesplint take
        // two crafts: 10 bone, 4 cursed bone, 2 cured hide.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:bonesplint_head_armor",
            ItemIngredients = [
                new(){ItemId = "material:bonesplint", Amount = 4},
                new(){ItemId = "material:bronze_nails", Amount = 5},
            ],
            LevelRequirement = 4,
            RequiredProgress = 60,
            Experience = 17,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:bonesplint:head"
            },
            PossibleItemAuras = armorAuras
        });
        // Bonesplint chest, 6 bonesplint, which takes three crafts at two each.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:bonesplint_chest_armor",
            ItemIngredients = [
                new(){ItemId = "material:bonesplint", Amount = 6},
                new(){ItemId = "material:bronze_nails", Amount = 5},
            ],
            LevelRequirement = 4,
            RequiredProgress = 60,
            Experience = 17,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:bonesplint:chest"
            },
            PossibleItemAuras = armorAuras
        });
        // Bonesplint legs, 5 bonesplint. Because each bonesplint craft yields 2, making these
        // takes three crafts and leaves one bonesplint spare.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:bonesplint_leg_armor",
            ItemIngredients = [
                new(){ItemId = "material:bonesplint", Amount = 5},
                new(){ItemId = "material:bronze_nails", Amount = 5},
            ],
            LevelRequirement = 4,
            RequiredProgress = 60,
            Experience = 17,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:bonesplint:legs"
            },
            PossibleItemAuras = armorAuras
        });






        // Pontifex head at level 9 with the largest ingredient list here: 5 each of fine cloth,
        // ethereal and rome fragment, plus one each of four boss-named drops, 19 items in all. It
        // grants 100 experience.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:pontifex_head",
            ItemIngredients = [
                new(){ItemId = "material:fine_cloth", Amount = 5},
                new(){ItemId = "material:ethereal", Amount = 5},
                new(){ItemId = "material:rome_fragment", Amount = 5},
                new(){ItemId = "material:guardians_feather", Amount = 1},
                new(){ItemId = "material:cyclops_tooth", Amount = 1},
                new(){ItemId = "material:talos_core", Amount = 1},
                new(){ItemId = "material:di_inferi_heart", Amount = 1},
            ],
            LevelRequirement = 9,
            RequiredProgress = 60,
            Experience = 100,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:pontifex:head"
            },
            PossibleItemAuras = armorAuras
        });
        // Pontifex chest uses the exact same ingredients as the head, so a full pontifex set costs
        // 57 items, including three of each single drop.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:pontifex_chest",
            ItemIngredients = [
                new(){ItemId = "material:fine_cloth", Amount = 5},
                new(){ItemId = "material:ethereal", Amount = 5},
                new(){ItemId = "material:rome_fragment", Amount = 5},
                new(){ItemId = "material:guardians_feather", Amount = 1},
                new(){ItemId = "material:cyclops_tooth", Amount = 1},
                new(){ItemId = "material:talos_core", Amount = 1},
                new(){ItemId = "material:di_inferi_heart", Amount = 1},
            ],
            LevelRequirement = 9,
            RequiredProgress = 60,
            Experience = 100,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:pontifex:chest"
            },
            PossibleItemAuras = armorAuras
        });
        // Pontifex legs, again identical to the head and chest except for the output id. It is the
        // last recipe appended.
        LeatherworkerRecipes.Add(new()
        {
            Id = "recipe:pontifex_legs",
            ItemIngredients = [
                new(){ItemId = "material:fine_cloth", Amount = 5},
                new(){ItemId = "material:ethereal", Amount = 5},
                new(){ItemId = "material:rome_fragment", Amount = 5},
                new(){ItemId = "material:guardians_feather", Amount = 1},
                new(){ItemId = "material:cyclops_tooth", Amount = 1},
                new(){ItemId = "material:talos_core", Amount = 1},
                new(){ItemId = "material:di_inferi_heart", Amount = 1},
            ],
            LevelRequirement = 9,
            RequiredProgress = 60,
            Experience = 100,
            Output = new()
            {
                Type = WorkOrderType.Item,
                Amount = 1,
                CraftedId = "armor:pontifex:legs"
            },
            PossibleItemAuras = armorAuras
        });

    }


}
