/*
 * Filters work recipes by the item they craft, with preset filters for recipe categories.
 * ItemWorkRecipeFilter accepts only item-output recipes whose crafted id resolves in ItemDataBase,
 * then applies its predicate to that item data. Each preset pairs a predicate on the item's
 * equipment type with a localized name key and an icon id.
 */
using System;
using Shared.Data;
using Shared.Data.DataModels;
using Shared.Models.Items;
using Shared.Text;
using Calratec.CalratecUI.Helpers;

namespace Calratec.CandideUI.Helpers;

public static class ItemWorkRecipeFilterHelper
{
    /// <summary>
    /// A null Equippable makes the ?. chain yield null, which matches none of the patterns, so
    /// items that cannot be equipped are excluded.
    /// </summary>
    public static readonly ItemWorkRecipeFilter WeaponItemFilter =
        new ItemWorkRecipeFilter(data => data.Equippable?.EquipmentType is EquipmentType.MeleeWeapon or EquipmentType.RangedWeapon
                                                                                 or EquipmentType.MagicalWeapon)
        {
            Name = (StringId)"Job_Recipes_Category_Weapons",
            IconId = "sword"
        };
    
    /// <summary>
    /// The property pattern also fails on a null Equippable, so only equippable helmets, shirts and
    /// pants pass.
    /// </summary>
    public static readonly ItemWorkRecipeFilter ArmorItemFilter =
        new ItemWorkRecipeFilter(data =>
                data.Equippable is { EquipmentType: EquipmentType.Helmet or EquipmentType.Shirt or EquipmentType.Pants })
        {
            Name = (StringId)"Job_Recipes_Category_Armor",
            IconId = "armor"
        };
    
    public static readonly ItemWorkRecipeFilter TrinketItemFilter =
        new ItemWorkRecipeFilter(data => data.Equippable is { EquipmentType: EquipmentType.Trinket })
        {
            Name = (StringId)"Job_Recipes_Category_Trinkets",
            IconId = "trinket"
        };
    
    public static readonly ItemWorkRecipeFilter ToolItemFilter =
        new ItemWorkRecipeFilter(data => data.Equippable is { EquipmentType: EquipmentType.Pickaxe or EquipmentType.Shovel or EquipmentType.Hoe or EquipmentType.Drill })
        {
            Name = (StringId)"Job_Recipes_Category_Tools",
            IconId = "pickaxe"
        };
    
    /// <summary>
    /// Catch-all for items that have no Equippable or whose equipment type is the enum's zero
    /// value. An equipment type not named in any preset matches none of these five filters.
    /// </summary>
    public static readonly ItemWorkRecipeFilter NonEquipableFilter =
        new ItemWorkRecipeFilter(data => data.Equippable is null or {EquipmentType: 0})
        {
            Name = (StringId)"Job_Recipes_Category_Misc",
            IconId = "dice"
        };
}

public class ItemWorkRecipeFilter : WorkRecipeFilter
{
    private readonly Func<ItemData, bool> _filterFunc;

    public ItemWorkRecipeFilter(Func<ItemData, bool> filterFunc)
    {
        _filterFunc = filterFunc;
    }

    public override bool SatisfiesFilter(WorkRecipeModel workRecipe)
    {
        if (workRecipe.Output.Type != WorkOrderType.Item)
            return false;
        // A crafted id that ItemDataBase does not know fails the filter instead of reaching the
        // predicate.
        var itemData = ItemDataBase.GetItemDataOrNull(workRecipe.Output.CraftedId);
        if (itemData == null)
            return false;
        return SatisfiesFilter(itemData);
    }
    
    public bool SatisfiesFilter(ItemData itemData) => _filterFunc(itemData);
}
