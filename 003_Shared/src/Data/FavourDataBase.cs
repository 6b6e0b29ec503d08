/*
 * Defines favours, grouped by god id, and a static map of them by id. Registration rewrites each
 * favour's name, and its description when one is present, to keys built from the id. A favour's
 * text comes from that description formatted with its two flag values or, when it has none, from
 * its aura's description and the item its crafting recipe makes.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Shared.Models.Auras;
using DorleZa.Shared.Helpers;
using Shared.Text;

namespace Shared.Data;

public class FavourData
{
    public required string Id;
    public required string GodId;
    public String Icon = "sam";
    public required StringId Name;
    public int TierRow;
    public int UiColumn;
    public StringId? Description;
    public string? RequirementForId;
    public string? RequiredId;
    public string? AuraId;
    public string? FlagId;
    public float FlagValue1;
    public float FlagValue2;
    public string? PlayerCraftingRecipeId;

    /// <summary>
    /// Appends to sb rather than returning text, so a caller can gather several favours into one
    /// builder.
    /// </summary>
    public void GetDescription(StringBuilder sb, ApplyAuraContext context)
    {
        if (Description == null)
        {
            // With no description, both parts can be written: the aura's text first, then a line
            // naming the unlocked recipe's crafted item.
            if (AuraId != null)
            {
                AuraDataBase.GetAuraOrMissing(AuraId).GetTextDescription(sb, context);
            }

            if (!string.IsNullOrEmpty(PlayerCraftingRecipeId))
            {
                // Goes from recipe id to crafted item id to item through their lookups, then fills
                // the item's translated name into the format string.
                var item = ItemDataBase.GetItemDataOrMissing(ItemRecipeDataBase.GetItemRecipeOrMissing(PlayerCraftingRecipeId).CraftedItemId);
                sb.AppendLine(string.Format(StringDefinitions.GetString("Favours_UnlocksRecipe"), item.Name.GetTranslation()));
            }
            return;
        }


        // The translated text may use {0} and {1}, filled with FlagValue1 and FlagValue2.
        sb.Append(string.Format(Description.Value.GetTranslation(), FlagValue1, FlagValue2));
    }
}

public static class FavourDataBase
{
    public const string SuffixName = "*favour:name";
    public const string SuffixDescription = "*favour:description";
    
    public static readonly Dictionary<string, FavourData> DataMap = new();

    public static void AddFavours(List<FavourData> talents)
    {
        foreach (FavourData data in talents)
        {
            string id = data.Id;
            
            data.Name = data.Id + SuffixName;
            if (data.Description.HasValue)
            {
                data.Description = data.Id + SuffixDescription;
            }
            
            if (!DataMap.TryAdd(id, data))
            {
                ServerWarningHelper.Warning($"Detected duplicate favour id '{id}'.");
            }
        }
    }

    /// <summary>
    /// Warns and returns null on a miss; a null id throws from the dictionary.
    /// </summary>
    public static FavourData? GetFavourOrNull(string id)
    {
        if (!DataMap.TryGetValue(id, out FavourData? data))
        {
            ServerWarningHelper.Warning($"Couldn't find Favour with ID {id}");
        }

        return data;
    }

    public static bool TryGetFavour(string id, [MaybeNullWhen(false)] out FavourData favour)
    {
        if (DataMap.TryGetValue(id, out favour))
        {
            return true;
        }
        
        ServerWarningHelper.Warning($"Couldn't find Favour with ID: {id}");
        favour = null;
        return false;
    }

    public static IEnumerable<FavourData> GetAllFavours()
    {
        return DataMap.Values;
    }

    /// <summary>
    /// Lazy, case-sensitive match on GodId.
    /// </summary>
    public static IEnumerable<FavourData> GetFavoursForGod(string godId)
    {
        foreach (FavourData data in DataMap.Values)
        {
            if (data.GodId == godId)
            {
                yield return data;
            }
        }
    }
}
