/*
 * Checks crafting ingredients against an inventory, sends crafting requests to the server and
 * collects the recipes the local player can see. Every craft method scales the recipe's ingredient
 * amounts by the craft count and validates locally. On success it only sends a message: it returns
 * true once the request is sent and changes no inventory itself. Recipe lists come from the global
 * recipe list plus recipes unlocked by the character's favours. The per-station query also
 * includes recipes from finished personal and world quests.
 */
using Calratec.CalratecUI;
using ObteRa.MessageModels.PlayerCharacters;
using Calratec.GameModels.Models.Items;
using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.GameModels.Services;
using DorleZa.Shared.Helpers;
using Shared.Data;
using Shared.Inventory.DeltaModels;
using Shared.Models.Items;
using Shared.Models.Quests;
using Shared.Text;
using ObteRa.Helpers;

namespace Calratec.GameModels.Managers;

public static class ItemRecipeManager
{
    public static bool CanCraftItem(SimpleInventory inventory, ItemRecipe recipe)
    {
        return CanCraftItem(inventory, recipe.ItemsAmounts);
    }

    /// <summary>
    /// Throws for craftAmounts below 1; otherwise scales every ingredient amount. For example, a
    /// recipe needing 3 wood with craftAmounts 4 is checked for 12 wood.
    /// </summary>
    public static bool CanCraftManyItem(SimpleInventory inventory, ItemRecipe recipe,int craftAmounts = 1)
    {
        if (craftAmounts < 1)
            throw new ArgumentException("craftAmounts can't be less than 1");
        // Scaling writes into the array returned by Clone; a single craft skips the loop and
        // checks the recipe's amounts as they are.
        ItemAmount[] itemAmounts = (ItemAmount[])recipe.ItemsAmounts.Clone();
        if (craftAmounts != 1)
            for (int i = 0; i < itemAmounts.Length; i++)
                itemAmounts[i].Amount *= craftAmounts;

        return CanCraftItem(inventory, itemAmounts);
    }
    public static bool CanCraftItem(SimpleInventory inventory, ItemAmount[] itemAmounts)
    {
        // Every material check in this class ends here, in SimpleInventoryManager.CanRemoveItems.
        return SimpleInventoryManager.CanRemoveItems(inventory, itemAmounts);
    }

    /// <summary>
    /// Sends a request for craftAmounts crafts into the given inventory; slotIndex is passed to the
    /// message as is and may be null.
    /// </summary>
    public static bool TryCraftItem(SimpleInventory inventory, ItemRecipe recipe, int? slotIndex,int craftAmounts = 1)
    {
        if (craftAmounts < 1)
            throw new ArgumentException("craftAmounts can't be less than 1");

        ItemAmount[] itemAmounts = (ItemAmount[])recipe.ItemsAmounts.Clone();
        if (craftAmounts != 1)
            for (int i = 0; i < itemAmounts.Length; i++)
                itemAmounts[i].Amount *= craftAmounts;

        // A material shortage and a lack of room each add a player warning and return false before
        // anything is sent.
        if (!CanCraftItem(inventory, itemAmounts))
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Gui_Warning_NotEnoughMaterials"));
            return false;
        }

        ItemData craftedItemData = Shared.Data.ItemDataBase.GetItemDataOrMissing(recipe.CraftedItemId);
        // Room is checked for the full output: a recipe yielding 2 crafted 5 times needs room for
        // 10. The check uses the same inventory that supplies the ingredients, before those
        // ingredients are removed.
        if (!InventoryHelper.CanAddItemAmount(inventory.Model, craftedItemData, recipe.CraftedAmount * craftAmounts))
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Gui_Warning_InventoryInsufficientRoom"));
            return false;
        }

        PlayerCharactersService.SendCraftItem(new CraftItemMessage
        {
            SlotIndex = slotIndex,
            CraftingRecipeId = recipe.Id,
            PlayerCharacterId = GameState.LocalPlayer.EntityId,
            CraftAmount = craftAmounts,
        });
        return true;
    }

    /// <summary>
    /// Uses the same materials check as TryCraftItem, but the result is dropped on the ground in
    /// the given direction, so no room check is made and no slot index is sent.
    /// </summary>
    public static bool TryCraftItemAndDrop(SimpleInventory inventory, ItemRecipe recipe, float direction, int craftAmounts = 1)
    {
        if (craftAmounts < 1)
            throw new ArgumentException("craftAmounts can't be less than 1");

        ItemAmount[] itemAmounts = (ItemAmount[])recipe.ItemsAmounts.Clone();

        if (craftAmounts != 1)
            for (int i = 0; i < itemAmounts.Length; i++)
                itemAmounts[i].Amount *= craftAmounts;

        if (!CanCraftItem(inventory, itemAmounts))
        {       
            PlayerWarningMessage.Add(StringDefinitions.GetString("Gui_Warning_NotEnoughMaterials"));
            return false;
        }

        PlayerCharactersService.SendCraftItem(new CraftItemMessage()
        {
            SlotIndex = null,
            CraftingRecipeId = recipe.Id,
            PlayerCharacterId = GameState.LocalPlayer.EntityId,
            CraftAmount = craftAmounts,
            DropOnGroundDirection = direction
        });
        return true;
    }

    /// <summary>
    /// Groups recipes by required crafting station. Element 0 always holds the recipes with no
    /// station, possibly an empty list, followed by one list per station in dictionary enumeration
    /// order. Only the global recipe list and favour recipes are included here. Example: A with no
    /// station, B and C at one station and D at another give [[A], [B, C], [D]].
    /// </summary>
    public static IEnumerable<List<ItemRecipe>> GetLocalPlayerRecipes()
    {
        List<ItemRecipe> recipesWithoutCraftingStation = new List<ItemRecipe>();
        Dictionary<string, List<ItemRecipe>> recipesWithCraftingStation = new Dictionary<string, List<ItemRecipe>>();

        foreach (var recipe in GameState.ItemRecipes.Recipes)
        {
            if (string.IsNullOrWhiteSpace(recipe.RequiredCraftingStation))
            {
                recipesWithoutCraftingStation.Add(recipe);
            }
            else
            {
                if (recipesWithCraftingStation.TryGetValue(recipe.RequiredCraftingStation, out var recipeList))
                {
                    recipeList.Add(recipe);
                }
                else
                {
                    recipesWithCraftingStation[recipe.RequiredCraftingStation] = new List<ItemRecipe> { recipe };
                }
            }
        }

        // Favour recipes are appended with the same grouping, and duplicates of recipes already
        // added are not removed.
        foreach (ItemRecipe recipe in GetAllFavourRecipes())
        {
            if (string.IsNullOrWhiteSpace(recipe.RequiredCraftingStation))
            {
                recipesWithoutCraftingStation.Add(recipe);
            }
            else
            {
                if (recipesWithCraftingStation.TryGetValue(recipe.RequiredCraftingStation, out var recipeList))
                {
                    recipeList.Add(recipe);
                }
                else
                {
                    recipesWithCraftingStation[recipe.RequiredCraftingStation] = new List<ItemRecipe> { recipe };
                }
            }
        }

        // Sized one larger than the station count to leave index 0 for the station-less list.
        var resultList = new List<ItemRecipe>[recipesWithCraftingStation.Count + 1];

        resultList[0] = recipesWithoutCraftingStation;

        int i = 1;
        foreach (var recipeList in recipesWithCraftingStation.Values)
        {
            resultList[i++] = recipeList;
        }

        return resultList;
    }

    /// <summary>
    /// Lazily yields recipes from four sources in turn: the global list, favours, finished personal
    /// quests and finished world quests. With stationIds null, only recipes needing no station are
    /// yielded. Otherwise only recipes whose station is in the array are yielded, so an empty array
    /// yields nothing. A recipe found in more than one source is yielded once per source.
    /// </summary>
    public static IEnumerable<ItemRecipe> GetLocalPlayerRecipesForStation(string[] stationIds = null)
    {
        foreach (var recipe in GameState.ItemRecipes.Recipes)
        {
            if (string.IsNullOrWhiteSpace(recipe.RequiredCraftingStation) && stationIds == null)
            {
                yield return recipe;
            }
            else if (stationIds != null && stationIds.Contains(recipe.RequiredCraftingStation))
            {
                yield return recipe;
            }
        }

        foreach (ItemRecipe recipe in GetAllFavourRecipes())
        {
            if (string.IsNullOrWhiteSpace(recipe.RequiredCraftingStation) && stationIds == null)
            {
                yield return recipe;
            }
            else if (stationIds != null && stationIds.Contains(recipe.RequiredCraftingStation))
            {
                yield return recipe;
            }
        }

        foreach (ItemRecipe recipe in GetAllPersonalQuestsRecipes())
        {
            if (string.IsNullOrWhiteSpace(recipe.RequiredCraftingStation) && stationIds == null)
            {
                yield return recipe;
            }
            else if (stationIds != null && stationIds.Contains(recipe.RequiredCraftingStation))
            {
                yield return recipe;
            }
        }

        foreach (ItemRecipe recipe in GetAllAltarQuestsRecipes())
        {
            if (string.IsNullOrWhiteSpace(recipe.RequiredCraftingStation) && stationIds == null)
            {
                yield return recipe;
            }
            else if (stationIds != null && stationIds.Contains(recipe.RequiredCraftingStation))
            {
                yield return recipe;
            }
        }
    }

    private static IEnumerable<ItemRecipe> GetAllFavourRecipes()
    {
        // The unlocked level is not read; any favour found in FavourDataBase with a non-empty
        // crafting recipe id contributes that recipe.
        foreach (var (favourId, levelUnlocked) in GameState.LocalPlayer.Character.Character.Skills.Favours)
        {
            if (Shared.Data.FavourDataBase.TryGetFavour(favourId, out var favour) && !string.IsNullOrEmpty(favour.PlayerCraftingRecipeId))
            {
                yield return Shared.Data.ItemRecipeDataBase.GetItemRecipeOrMissing(favour.PlayerCraftingRecipeId);
            }
        }
    }

    private static IEnumerable<ItemRecipe> GetAllPersonalQuestsRecipes()
    {
        // Reads the local character's finished personal quests; quests with no reward recipe list
        // are skipped.
        foreach (var questId in GameState.LocalPlayer.Character.Character.FinishedPersonalQuests)
        {
            QuestData questData = Shared.Data.QuestsDataBase.GetQuestOrMissing(questId);
            if (questData.RewardPlayerCraftingRecipeIds != null)
                foreach (var questRewardRecipeId in questData.RewardPlayerCraftingRecipeIds)
                {
                    yield return Shared.Data.ItemRecipeDataBase.GetItemRecipeOrMissing(questRewardRecipeId);
                }
        }
    }

    private static IEnumerable<ItemRecipe> GetAllAltarQuestsRecipes()
    {
        // These are read from GameState.FinishedWorldQuests rather than from the character; quests
        // with no reward recipe list are skipped.
        foreach (var finishedQuestsId in GameState.FinishedWorldQuests)
        {
            QuestData questData = Shared.Data.QuestsDataBase.GetQuestOrMissing(finishedQuestsId);

            if (questData.RewardPlayerCraftingRecipeIds != null)
                foreach (var questRewardRecipeId in questData.RewardPlayerCraftingRecipeIds)
                {
                    yield return Shared.Data.ItemRecipeDataBase.GetItemRecipeOrMissing(questRewardRecipeId);
                }
        }
    }

    /// <summary>
    /// Tries crafting an item and equipping it in the given equipment slot
    /// </summary>
    /// <param name="recipe"></param>
    /// <param name="craftAmounts"></param>
    /// <returns></returns>
    public static bool TryCraftItemAndEquip(SimpleInventory equipmentInventory, SimpleInventory inventory, ItemRecipe recipe, int slotIndex, int craftAmounts = 1)
    {
        // The slot index is checked against the equipment slot table first, with a warning, before
        // craftAmounts is validated.
        if (slotIndex < 0 || slotIndex >= EquipmentSimpleInventoryHelper.EquipmentSlotType.Length)
        {
            WarningHelper.Warning($"Illegal slot index for equipment inventory {slotIndex}");
            return false;
        }

        if (craftAmounts < 1)
            throw new ArgumentException("craftAmounts can't be less than 1");

        ItemAmount[] itemAmounts = (ItemAmount[])recipe.ItemsAmounts.Clone();

        if (craftAmounts != 1)
            for (int i = 0; i < itemAmounts.Length; i++)
                itemAmounts[i].Amount *= craftAmounts;

        // Only a material shortage warns the player; the later refusals for a non-equippable
        // result or a wrong slot type return false silently.
        if (!CanCraftItem(inventory, itemAmounts))
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Gui_Warning_NotEnoughMaterials"));
            return false;
        }

        ItemData craftedItemData = Shared.Data.ItemDataBase.GetItemDataOrMissing(recipe.CraftedItemId);
        var equippableItem = craftedItemData.Equippable;

        if (equippableItem == null)
            return false;

        // The crafted item's equipment type must match the type of the target slot. For example,
        // an arrow item fits only a slot whose entry in EquipmentSlotType is Arrow.
        if (EquipmentSimpleInventoryHelper.EquipmentSlotType[slotIndex] != equippableItem.EquipmentType)
            return false;

        // Stackable equipment is accepted only when it is an arrow container of equipment type
        // Arrow; any other stackable result throws instead of returning false.
        if (craftedItemData.MaxStackSize > 1)
        {

            if (craftedItemData.Flags.HasFlag(ItemFlag.ArrowContainer) && equippableItem.EquipmentType == EquipmentType.Arrow)
            {
                PlayerCharactersService.SendCraftItemAndEquip(new CraftItemAndEquipMessage
                {
                    TargetSlotIndex = slotIndex,
                    CraftingRecipeId = recipe.Id,
                    PlayerCharacterId = GameState.LocalPlayer.EntityId,
                    CraftAmount = craftAmounts,
                });
                return true;
            }
            else
            {
                throw new Calratec.Toolkit.IxbelioDevelopmentException("Currently, the only equipment which can have as stack size above 1 should be ammunition. We haven't made code to handle other situations");
            }
        }

        // Non-stackable equipment sends the same message as the arrow path; unlike TryCraftItem,
        // no inventory room check is made.
        PlayerCharactersService.SendCraftItemAndEquip(new CraftItemAndEquipMessage
        {
            TargetSlotIndex = slotIndex,
            CraftingRecipeId = recipe.Id,
            PlayerCharacterId = GameState.LocalPlayer.EntityId,
            CraftAmount = craftAmounts,
        });
        return true;
    }
}
