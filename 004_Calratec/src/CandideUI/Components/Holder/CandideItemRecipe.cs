using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.GameModels.Models.Items;
using DorleZa.Shared.Graphics;
using Shared.Data;
using Shared.Models.Items;

namespace Calratec.CandideUI.Components.Holder;

/// <summary>
/// A crafting recipe in a recipe grid, showing the item it makes; without a recipe it is an empty
/// cell. Picking it up drags one craft of the recipe, which crafts where it is dropped.
/// </summary>
public class CandideItemRecipe : CandideHolderBase
{
    private readonly CandideIcon _icon;
    private ItemRecipe? _itemRecipe;

    /// <summary>
    /// The inventory the recipe's ingredients come from.
    /// </summary>
    public SimpleInventory? SourceInventory;

    public CandideItemRecipe()
    {
        _icon = new CandideIcon(IconFlag.Background | IconFlag.Border);
        var iconSize = CandideIcon.GetIconSizeForFlags(IconFlag.Background | IconFlag.Border);
        var panel = new CandidePanel
        {
            Width = (int)iconSize.X,
            Height = (int)iconSize.Y,
            Padding = new CandideThickness(2),
        };
        panel.AddChild(_icon);
        SetChild(panel);
    }

    public ItemRecipe? ItemRecipe
    {
        get => _itemRecipe;
        set
        {
            _itemRecipe = value;
            if (value == null)
            {
                _icon.Icon = null;
                GetTooltipContent = null;
                return;
            }

            var itemData = ItemDataBase.GetItemDataOrMissing(value.CraftedItemId);
            _icon.Icon = itemData.Icon;
            GetTooltipContent = () => CandideTooltipHelper.BuildItemTooltipContent(itemData);
        }
    }

    public override ICandideDraggableHolderContent? GetPickupContent() =>
        ItemRecipe == null ? null : new CraftingCandideDraggableHolderContent(this, ItemRecipe, 1);
}
