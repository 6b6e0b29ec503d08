/*
 * Describes a work recipe: its ingredient, resource, money, fuel and water costs, its level and
 * progress needs, and what it outputs. GetName and GetIcon return the recipe's own Name or Icon
 * when set. Otherwise they fall back to the crafted item's or construction resource's data, looked
 * up by the output's CraftedId.
 */
using System.Collections.Generic;
using Shared.Models.Auras;
using Shared.Models.Items;
using Shared.Text;

namespace Shared.Data.DataModels;

public class WorkRecipeModel
{
    public required string Id;

    /// <summary>
    /// The cost arrays default to empty and LevelRequirement defaults to 1, so an initializer may
    /// leave them out.
    /// </summary>
    public ItemAmount[] ItemIngredients = [];
    
    public ResourceAmount[] ResourceAmounts = [];

    public int? MoneyCost;

    public FuelSourceRequirements? FuelSourceRequirements;

    public WaterSourceRequirements? WaterSourceRequirements;
    
    public int LevelRequirement = 1;

    public float RequiredProgress;

    public float Experience;

    public WorkOutputModel Output;

    public StringId? Name;

    public string? Icon;
    
    public StringId? Description;
    
    public bool Unrepeatable;
    
    public bool DefaultRepeatableSelected;

    public Dictionary<ItemAuraTier, List<string>>? PossibleItemAuras;
    
    public Dictionary<string, string>? PossibleExpertiseDrop;

    public StringId GetName()
    {
        if (Name != null)
        {
            return Name.Value;
        }

        // For example, a recipe with a null Name whose output type is Item returns the crafted
        // item's Name.
        if (Output.Type == WorkOrderType.Item)
        {
            return ItemDataBase.GetItemDataOrMissing(Output.CraftedId).Name;
        }

        if (Output.Type == WorkOrderType.Resource)
        {
            return ConstructionResourcesDataBase.GetConstructionResourceOrMissing(Output.CraftedId).Name;
        }
        
        // Reached only when Name is null and the output type is neither Item nor Resource.
        throw new System.NullReferenceException($"WorkRecipeModel '{Id}' Name was null");
    }
    public string GetIcon()
    {
        if (Icon != null)
        {
            return Icon;
        }

        // Uses the same fallback order as GetName: the explicit Icon, then item data, then
        // construction resource data, and otherwise an exception.
        if (Output.Type == WorkOrderType.Item)
        {
            return ItemDataBase.GetItemDataOrMissing(Output.CraftedId).Icon;
        }

        if (Output.Type == WorkOrderType.Resource)
        {
            return ConstructionResourcesDataBase.GetConstructionResourceOrMissing(Output.CraftedId).Icon;
        }
        
        throw new System.NullReferenceException($"WorkRecipeModel '{Id}' Icon was null");
    }
}
