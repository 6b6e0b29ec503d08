/*
 * Shows one recipe ingredient as an icon with a have/need count. The count sums the item across an
 * optional character inventory and an optional storage inventory, and a shortfall is shown in the
 * warning text colour. Changing either inventory or the ingredient rebuilds the text, icon,
 * tooltip and chest marker through InvalidateData. Update clears the invalid flag each frame, so
 * outside calls to InvalidateData rebuild at most once per frame unless an inventory has changed.
 */
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.GameModels.Models.Items;
using Calratec.Graphics;
using DorleZa.Shared.Graphics;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Models.Items;
using Shared.Text;

namespace Calratec.CandideUI.Components.Displays;

public class OfferingRecipeItemIngredientDisplay : HolderIconLabel
{
    public static readonly int MaterialRequirementIconLabelWidth = 92;

    private SimpleInventory? _characterInventory;
    private SimpleInventory? _storageInventory;
    private CandideIcon _storageChestIcon;
    private ItemAmount _itemIngredient;
    private bool _invalidData;
    private bool _inventoriesChanged;

    public SimpleInventory? CharacterInventory
    {
        get => _characterInventory;
        set
        {
            if (_characterInventory == value)
                return;
            
            _characterInventory = value;
            InventoriesChanged();
        }
    }

    private void InventoriesChanged()
    {
        _inventoriesChanged = true;
        InvalidateData();
    }

    public SimpleInventory? StorageInventory
    {
        get => _storageInventory;
        set
        {
            if (_storageInventory == value)
                return;
            
            _storageInventory = value;
            InventoriesChanged();
        }
    }

    public ItemAmount ItemIngredient
    {
        get => _itemIngredient;
        set
        {
            // Only Amount and ItemId are compared, so assigning an equal ingredient does nothing.
            if (_itemIngredient.Amount == value.Amount && _itemIngredient.ItemId == value.ItemId)
                return;

            _itemIngredient = value;
            // Clearing the flag first forces InvalidateData to rebuild even if it already ran this
            // frame.
            _invalidData = false;
            InvalidateData();
        }
    }

    public OfferingRecipeItemIngredientDisplay(IconFlag sizeFlags, TextHorizontalAlignment textAlign) : base(
        sizeFlags, textAlign)
    {
        Width = MaterialRequirementIconLabelWidth;
        GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left;
        
        _storageChestIcon = new(IconFlag.None)
        {
            Icon = "furniture:chest",
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Center,
            GridColumn = 1,
            Visible = false
        };
        ((CandideGrid)Child).AddChild(_storageChestIcon);
    }

    public void InvalidateData()
    {
        // Once it has been invalidated it only rebuilds when an inventory or the ingredient changed,
        // until Update clears the flag.
        if (_invalidData && !_inventoriesChanged)
            return;
        
        _invalidData = true;
        ItemData itemData = ItemDataBase.GetItemDataOrMissing(ItemIngredient.ItemId);
        // Either inventory may be null, and then it counts as holding 0 of the item.
        int countInCharacter = 0;
        
        if (_characterInventory != null)
            countInCharacter = _characterInventory.Model.GetItemCount(itemData.Id);
        
        int storageInventoryCount = 0;
        if (_storageInventory != null)
        {
            int count = _storageInventory.Model.GetItemCount(itemData.Id);
            storageInventoryCount = count;
        }

        // With 3 in the character inventory, 2 in storage and an amount of 4, the text is 5/4 in
        // the normal colour; with only 3 in total it would be 3/4 in the warning colour.
        string text = $"{storageInventoryCount + countInCharacter}/{ItemIngredient.Amount}";
        int totalCount = countInCharacter + storageInventoryCount;
        TextColor = totalCount >= ItemIngredient.Amount ? Calratec.Graphics.StyleHelper.TextNormalColor : Calratec.Graphics.StyleHelper.TextWarningColor;
        Text = text;
        Icon = itemData.Icon;

        // The tooltip captures the storage count from this rebuild, and appends a separator and a
        // chest line only when storage holds some of the item.
        GetTooltipContent = () =>
        {
             var result = CandideTooltipHelper.BuildItemTooltipContent(itemData, null, true, ItemTutorialContext.None, false);

            if (storageInventoryCount > 0)
            {
                result.Add(new CandideHorizontalSeparator()
                    { HorizontalAlignment = HorizontalAlignment.Stretch, Margin = new CandideThickness(0, 5) });
                result.Add(new CandideIconLabel(IconFlag.Medium, false)
                    {
                        Text = StringDefinitions.GetFormatString("Job_StorageCountDisplay", storageInventoryCount.ToString()),
                        Icon = "furniture:chest",
                    }
                );
            }

            return result;
        };

        // The chest icon, added to the inherited grid in the constructor, marks that part of the
        // count comes from storage.
        _storageChestIcon.Visible = storageInventoryCount > 0;
        _inventoriesChanged = false;
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);

        if (_invalidData)
        {
            // After this, the next InvalidateData call rebuilds again even without an inventory
            // change.
            _invalidData = false;
        }
    }
}
