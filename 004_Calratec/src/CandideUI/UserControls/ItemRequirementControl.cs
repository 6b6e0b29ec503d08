/*
 * Shows how much of one required item the player has against the amount needed, and colours the
 * label normal or warning depending on whether the need is met. Update builds the text from three
 * sources. It takes the main inventory's count, minus whatever a crafting recipe currently being
 * dragged would use, and adds the summed counts of the additional inventories. It runs on
 * construction, whenever MainInventory is replaced, and whenever an inventory is added to or
 * removed from AdditionalInventories.
 */
using Calratec.GameModels.Models.Items;
using Microsoft.Xna.Framework;
using Shared.Data;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Tooltip;
using System.Collections.ObjectModel;
using FontStashSharp.RichText;
using Calratec.CandideUI.Components.Holder;
using Calratec.Graphics;
using Shared.Models.Items;

namespace Calratec.CandideUI.UserControls
{
    public class ItemRequirementControl : MaterialRequirementDisplay
    {
        public readonly ItemData RequiredItem;
        public readonly int RequiredAmount;

        private SimpleInventory _mainInventory;
        public SimpleInventory MainInventory
        {
            get => _mainInventory;
            set
            {
                // Only a different reference triggers a recompute, so reassigning the same
                // inventory does nothing.
                if (_mainInventory == value) return;
                _mainInventory = value;
                Update();
            }
        }

        public int? LabelWidth
        {
            get => Label.Width;
            set
            {
                // The label is re-measured only when the width actually changes.
                var oldValue = Label.Width;
                if (oldValue == value) return;

                Label.Width = value;
                InvalidateMeasure();
            }
        }

        /// <summary>
        /// Adding or removing entries triggers Update through CollectionChanged, but item changes
        /// inside an already-listed inventory do not.
        /// </summary>
        public readonly ObservableCollection<SimpleInventory> AdditionalInventories = [];

        public ItemRequirementControl(ItemAmount itemAmount)
        {
            RequiredItem = ItemDataBase.GetItemDataOrMissing(itemAmount.ItemId);
            Icon.Icon = RequiredItem.Icon;
            RequiredAmount = itemAmount.Amount;

            Label.TextAlign = TextHorizontalAlignment.Center;

            GetTooltipContent = () => CandideTooltipHelper.BuildItemTooltipContent(RequiredItem);
            AdditionalInventories.CollectionChanged += (_, _) => Update();

            Update();
        }

        public void Update()
        {
            // With no inventory at all, the label just shows the required amount in the normal
            // colour.
            if (MainInventory == null && AdditionalInventories.Count == 0)
            {
                Label.TextColor = StyleHelper.TextNormalColor;
                Label.Text = RequiredAmount.ToString();
                return;
            }

            // Stays null when there is no main inventory, and the lifted subtraction further down
            // keeps it null.
            int? totalStockAmount = MainInventory?.Model.GetItemCount(RequiredItem.Id);

            // While a crafting holder is dragged and its recipe uses this item, stock is reduced
            // by the dragged amount times this control's RequiredAmount. For example, stock 10,
            // dragged amount 2 and required 3 gives 10 - 6 = 4. The loop stops at the first
            // matching entry.
            if (CandideExtendedInteractionsHandler.DraggedContent is CraftingCandideDraggableHolderContent content)
                foreach (var itemAmount in content.ItemRecipe.ItemsAmounts)
                {
                    if (itemAmount.ItemId == RequiredItem.Id)
                    {
                        totalStockAmount -= content.Amount * RequiredAmount;
                        break;
                    }
                }

            int additionalInvTotalCount = 0;

            foreach (var invController in AdditionalInventories)
                additionalInvTotalCount += invController.Model.GetItemCount(RequiredItem.Id);

            // For example, main 4, additional 2 and required 5 gives 6 >= 5, so the text is "(2)
            // 4/5" in the normal colour. Without additional stock it would read "4/5" as a
            // warning.
            if (totalStockAmount != null)
            {
                if (totalStockAmount + additionalInvTotalCount >= RequiredAmount)
                {
                    Label.TextColor = StyleHelper.TextNormalColor;
                    Label.Text = additionalInvTotalCount > 0 ? $"({additionalInvTotalCount}) {totalStockAmount}/{RequiredAmount}" : $"{totalStockAmount}/{RequiredAmount}";
                }
                else
                {
                    Label.TextColor = StyleHelper.TextWarningColor;
                    Label.Text = additionalInvTotalCount > 0 ? $"({additionalInvTotalCount}) {totalStockAmount}/{RequiredAmount}" : $"{totalStockAmount}/{RequiredAmount}";
                }
            }
            else if (additionalInvTotalCount >= RequiredAmount)
            {
                Label.TextColor = StyleHelper.TextNormalColor;
                Label.Text = $"({additionalInvTotalCount})/{RequiredAmount}";
            }
            else
            {
                Label.TextColor = StyleHelper.TextWarningColor;
                Label.Text = $"({additionalInvTotalCount})/{RequiredAmount}";
            }
        }
    }
}
