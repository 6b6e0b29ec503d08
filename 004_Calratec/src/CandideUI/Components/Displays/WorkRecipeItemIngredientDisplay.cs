/*
 * Shows one recipe ingredient as an icon with an "available/required" label. Items are counted
 * from a character inventory and a storage inventory, minus the amounts already committed by the
 * job's non-repeating work orders. InvalidateData runs on every Update and whenever an inventory
 * id or the ingredient changes. It rebuilds the label, color, tooltip and chest marker only when
 * one of the three counts differs from the last run. A chest icon in the grid's second column
 * appears when storage still holds spare items after commitments.
 */
using DorleZa.Shared.Graphics;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.Graphics;
using System;
using FontStashSharp.RichText;
using Calratec.GameModels;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Models.Jobs;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Models.Items;
using Shared.Text;

namespace Calratec.CandideUI.Components.Displays;

public class WorkRecipeItemIngredientDisplay : HolderIconLabel
{
    public static readonly int MaterialRequirementIconLabelWidth = 92;
    private readonly Job _job;
    private readonly CandideIcon _storageChestIcon;
    private ItemAmount _itemIngredient;
    private bool _itemIngredientsMet;
    private Guid? _characterInventoryId;
    private Guid? _storageInventoryId;
    /// <summary>
    /// The -1 starting values differ from any count, so the first InvalidateData rebuilds even when
    /// every count is zero.
    /// </summary>
    private int _lastStorageAmount = -1;
    private int _lastCharacterAmount = -1;
    private int _lastCommitted = -1;

    public WorkRecipeItemIngredientDisplay(
        Job job,
        IconFlag sizeFlags = IconSet.DefaultIconFlag,
        TextHorizontalAlignment textAlign = TextHorizontalAlignment.Left)
        : base(sizeFlags, textAlign)
    {
        _job = job;
        Width = MaterialRequirementIconLabelWidth;
        GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left;
        _storageChestIcon = new CandideIcon(IconFlag.MediumIcon)
        {
            Icon = "furniture:chest",
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Center,
            GridColumn = 1,
            Visible = false
        };
        ((CandideGrid)(object)Child).AddChild(_storageChestIcon);
    }

    public Guid? CharacterInventoryId
    {
        get => _characterInventoryId;
        set
        {
            // Setting the same id again skips a recount.
            if (_characterInventoryId == value)
            {
                return;
            }
            _characterInventoryId = value;
            InventoriesChanged();
        }
    }

    public Guid? StorageInventoryId
    {
        get => _storageInventoryId;
        set
        {
            if (_storageInventoryId == value)
            {
                return;
            }
            _storageInventoryId = value;
            InventoriesChanged();
        }
    }

    private void InventoriesChanged()
    {
        InvalidateData();
    }
    
    public ItemAmount ItemIngredient
    {
        get => _itemIngredient;
        set
        {
            // Only ItemId and Amount are compared, and an equal pair is ignored.
            if (_itemIngredient.Amount == value.Amount && _itemIngredient.ItemId == value.ItemId)
            {
                return;
            }
            _itemIngredient = value;
            // Resetting the cached committed total forces a rebuild, since a new required amount
            // changes the label even when all three counts stay the same.
            _lastCommitted = -1;
            InvalidateData();
        }
    }

    public void InvalidateData()
    {
        var item = ItemDataBase.GetItemDataOrMissing(ItemIngredient.ItemId);
        SimpleInventory? storageInventory = null;
        SimpleInventory? characterInventory = null;
        // If the lookup leaves an inventory null, its count stays zero.
        if (_characterInventoryId != null)
        {
            GameState.TryGetActiveInventory(_characterInventoryId.Value, out characterInventory);
        }

        if (_storageInventoryId != null)
        {
            GameState.TryGetActiveInventory(_storageInventoryId.Value,  out storageInventory);
        }

        var characterInventoryCount = 0;
        if (characterInventory != null)
        {
            characterInventoryCount = characterInventory.Model.GetItemCount(item.Id);
        }
        var storageInventoryCount = 0;
        if (storageInventory != null)
        {
            storageInventoryCount = storageInventory.Model.GetItemCount(item.Id);
        }

        var committed = 0;
        foreach (var workOrder in _job.WorkOrders)
        {
            // Repeating work orders are left out of the committed total.
            if (workOrder.Model.IsRepeatingWorkOrder)
            {
                continue;
            }
            foreach (var committedIngredient in workOrder.Model.CommittedIngredients.ItemIngredients)
            {
                if (committedIngredient.ItemId == item.Id)
                {
                    committed += committedIngredient.Amount;
                }
            }
        }

        // Skipping here keeps the per-frame call cheap and avoids recreating the tooltip closure
        // every frame.
        if (_lastCharacterAmount == characterInventoryCount &&  _lastStorageAmount == storageInventoryCount && _lastCommitted == committed)
        {
            return;
        }
        _lastCharacterAmount = characterInventoryCount;
        _lastStorageAmount = storageInventoryCount;
        _lastCommitted = committed;
        
        
        // Commitments are taken from storage only. Example: 3 in the character inventory, 10 in
        // storage, 4 committed and 8 required gives storage 6, available 9, the label "9/8" and
        // the normal color; with only 2 in storage, the storage count becomes -2 and available
        // drops to 1.
        storageInventoryCount -= committed;
        var available = characterInventoryCount +  storageInventoryCount;
        var itemIngredientStatus =
            $"{available}/{ItemIngredient.Amount}";
        _itemIngredientsMet = available >= ItemIngredient.Amount;

        TextColor = _itemIngredientsMet ? StyleHelper.TextNormalColor : StyleHelper.TextWarningColor;
        Text = itemIngredientStatus;
        Icon = item.Icon;
        GetTooltipContent = () =>
        {
            var container =
                CandideTooltipHelper.BuildItemTooltipContent(item, null, true, ItemTutorialContext.None, false, null);

            // The closure captures the storage count after commitments, so the tooltip's chest
            // line shows the spare storage count and is left out when nothing is spare.
            if (storageInventoryCount > 0)
            {
                container.Add(new CandideHorizontalSeparator
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Margin = new CandideThickness(0, 5)
                });

                container.Add(new CandideIconLabel(IconFlag.MediumIcon, false)
                {
                    Text = StringDefinitions.GetFormatString("Job_StorageCountDisplay", storageInventoryCount.ToString()),
                    Icon = "furniture:chest"
                });
            }

            return container;
        };

        _storageChestIcon.Visible = storageInventoryCount > 0;
    }

    public override void Update(GameTime gameTime)
    {
        InvalidateData();
        base.Update(gameTime);
    }
}
