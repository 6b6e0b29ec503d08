using System.Collections.Generic;
using Shared.Models.Items;

namespace Shared.Data;

public partial class SharedDataSetup
{
    /// <summary>
    /// The plainest player crafting recipes for the items that the starting unlocks
    /// (GameState.SetupNewGameState) and the first quest's reward ("get_sticks") name, under the
    /// crafted item's id: one of what the item is made of by its name (the bakery's flour for bread,
    /// a potion's grade below it, a wood stick for each torch), at the station of its kind (food at
    /// the campfire, salves, poisons and potions in the cauldron, war declarations at the war
    /// table). The flint tools and weapons take two flint shards and a wood stick, as the six
    /// shards and three sticks that the first quests gather make the three pieces "gear_up" asks
    /// for (a pickaxe, an axe, a weapon). The other starting quests' rewards are made of wood with
    /// no station: the workbench of the four planks that "obtain_planks" gathers for it, the wood
    /// stick, the wood shield and the crossbow of a plank, the bow and the campfire of a wood stick,
    /// the flint arrow of a flint shard and a wood stick, and the barricade (which the carpenter
    /// makes of lumber) of a plank. Minerva's quests reward the cooked scorpion meat, the salamander
    /// jerky and the phoenix wing, each of its raw meat at the campfire, three war declarations,
    /// and the two effigies, made with no station of a feather of the owl and a shard of the
    /// cyclops whose fights they start again. Mercury's favour "shroom_bar" unlocks the shroom bar,
    /// of a boletus mushroom at the campfire.
    /// </summary>
    public static List<ItemRecipe> SetupItemRecipes()
    {
        static ItemRecipe Recipe(string id, string? station, params ItemAmount[] ingredients) =>
            new() { Id = id, CraftedItemId = id, RequiredCraftingStation = station, ItemsAmounts = ingredients };

        var recipes = new List<ItemRecipe>
        {
            Recipe("torch:0", null, new ItemAmount("material:wood_stick", 1)),
            Recipe("torch:2", null, new ItemAmount("material:wood_stick", 1)),
            Recipe("placeable:workbench", null, new ItemAmount("material:wood_plank", 4)),
            Recipe("material:wood_stick", null, new ItemAmount("material:wood_plank", 1)),
            Recipe("weapon:wood:shield", null, new ItemAmount("material:wood_plank", 1)),
            Recipe("weapon:wood:crossbow", null, new ItemAmount("material:wood_plank", 1)),
            Recipe("weapon:wood:bow", null, new ItemAmount("material:wood_stick", 1)),
            Recipe("placeable:campfire", null, new ItemAmount("material:wood_stick", 1)),
            Recipe("ammo:flint:arrow", null, new("material:flint_shard", 1), new("material:wood_stick", 1)),
            Recipe("furniture:barricade", null, new ItemAmount("material:wood_plank", 1)),
            Recipe("food:bread", "campfire", new ItemAmount("material:flour", 1)),
            Recipe("consumable:antidote", "cauldron", new ItemAmount("material:poison_gland", 1)),
            Recipe("consumable:aloe_salve", "cauldron", new ItemAmount("material:aloe_vera", 1)),
            Recipe("consumable:poison:major", "cauldron", new ItemAmount("material:poison_gland", 1)),
            Recipe("consumable:owl_effigy", null, new ItemAmount("material:guardians_feather", 1)),
            Recipe("consumable:cyclops_effigy", null, new ItemAmount("material:cyclops_shard", 1)),
            Recipe("food:scorpion_meat", "campfire", new ItemAmount("material:meat_scorpion", 1)),
            Recipe("food:salamander_jerky", "campfire", new ItemAmount("material:meat_salamander", 1)),
            Recipe("food:phoenix_wing", "campfire", new ItemAmount("material:meat_phoenix", 1)),
            Recipe("food:shroom_bar", "campfire", new ItemAmount("food:mushroom:boletus", 1)),
        };
        foreach (var id in new[] { "weapon:flint:sword", "weapon:flint:spear", "pickaxe:flint", "axe:flint" })
        {
            recipes.Add(Recipe(id, null, new("material:flint_shard", 2), new("material:wood_stick", 1)));
        }

        foreach (var size in new[] { "small", "medium", "large" })
        {
            recipes.Add(Recipe($"food:meat_{size}", "campfire", new ItemAmount($"material:meat_{size}", 1)));
        }

        foreach (var size in new[] { "minor", "base", "major" })
        {
            for (int grade = 1; grade <= 2; grade++)
            {
                recipes.Add(Recipe($"potion:health:{size}:{grade}", "cauldron", new ItemAmount($"potion:health:{size}:{grade - 1}", 1)));
            }
        }

        foreach (var enemy in new[] { "satyr:desert", "satyr:forest", "potmen", "rats", "gorgons", "fallen:3", "cyclopelli" })
        {
            recipes.Add(Recipe($"wardeclaration:{enemy}", "war-table", new ItemAmount(ItemIds.ResearchPaper, 1)));
        }

        return recipes;
    }
}
