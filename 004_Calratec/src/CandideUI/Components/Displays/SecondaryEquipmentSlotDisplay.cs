/*
 * Shows one of the local player's secondary equipment slots as a small icon with a tooltip.
 * OnMount fetches the secondary equipment inventory and forces a first refresh. Update then reads
 * the slot every frame, and Set redraws only when the lock state or the equipped base item id
 * changes. An empty slot shows a lock icon when another item in the inventory enables this
 * equipment type, and otherwise shows the slot's default icon.
 */
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.Helpers;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Tooltip;
using Calratec.GameModels;
using Calratec.GameModels.Models.Items;
using Microsoft.Xna.Framework;
using Shared.Models.Items;

namespace Calratec.CandideUI.Components.Displays;

public class SecondaryEquipmentSlotDisplay : CandideHolderBase
{
    private readonly EquipmentType _equipmentType;
    private readonly CandideIcon _icon;
    private SimpleInventory? _inventory;
    private readonly int _slotIndex;
    private bool _isLocked;
    private string? _baseItemId;


    public SecondaryEquipmentSlotDisplay(EquipmentType equipmentType)
    {
        _equipmentType = equipmentType;
        // The slot index is computed once from the equipment type and reused by Update and by the
        // icon and name lookups.
        _slotIndex = SecondaryEquipmentSimpleInventoryHelper.GetInventorySlotIndexForType(_equipmentType);
        // Tooltips for this slot open to the left.
        GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left;
        _icon = new CandideIcon(IconFlag.MediumIcon)
        {
            Scale = new Vector2(.6f)
        };
        Padding = new CandideThickness(3);
        SetChild(_icon);
    }

    protected override void OnMount()
    {
        // When no inventory is found, _inventory stays null and Update does nothing until the next
        // mount.
        GameState.TryGetLocalPlayerSecondaryEquipmentInventory(out _inventory);
        if (_inventory is null)
        {
            WarningHelper.Warning("SecondaryEquipmentSlotDisplay - Inventory was null");
        }
        else
        {
            var equippedItem =
                _inventory.Model.InventorySlots[
                    SecondaryEquipmentSimpleInventoryHelper.GetInventorySlotIndexForType(_equipmentType)];
            Set(equippedItem, _inventory.Model, true);
        }

        base.OnMount();
    }

    protected override void OnDismount()
    {
        // Clearing the reference stops Update from polling the inventory while the slot is
        // dismounted.
        _inventory = null;
        base.OnDismount();
    }

    /// <summary>
    /// The last lock state and base item id are cached, so the per-frame calls rebuild nothing when
    /// neither changed; onMount forces a rebuild even when the cached values match.
    /// </summary>
    private void Set(ItemInstanceModel? item, SharedInventoryModel inventory, bool onMount = false)
    {
        var isLocked = false;
        string? baseItemId = null;
        //In secondary equipment Inventory, the altering inventory item doesn't actually store the equipment type in the slot,
        // instead we have to find the enabling inventory item and check its extra equipment type.
        if (item == null)
        {
            // Any item whose equippable data names this equipment type as its extra type marks the
            // empty slot as locked; the scan stops at the first match.
            foreach (var slotItem in inventory.InventorySlots)
            {
                var extraEquipmentType = slotItem?.Data.Equippable?.ExtraEquipmentType;
                if (extraEquipmentType != null && extraEquipmentType == _equipmentType)
                {
                    isLocked = true;
                    break;
                }
            }
        }
        else
        {
            isLocked = false;
            baseItemId = item.BaseDataId;
        }

        // For example, an empty slot that becomes locked changes isLocked from false to true and
        // triggers a rebuild, while the same item staying equipped returns early.
        var needsUpdate = _isLocked != isLocked || baseItemId != _baseItemId;
        _isLocked = isLocked;
        _baseItemId = baseItemId;
        if (!needsUpdate && !onMount)
        {
            return;
        }

        if (item == null)
        {
            _icon.Icon = _isLocked
                ? "ui:lock"
                : SecondaryEquipmentSimpleInventoryHelper.GetIconForEquipmentIndex(_slotIndex);

            // An empty slot's tooltip shows only the slot's name.
            GetTooltipContent = () =>
                new List<CandideUiElement>
                {
                    new CandideTextLabel
                    {
                        Text = SecondaryEquipmentSimpleInventoryHelper.GetNameForEquipmentIndex(_slotIndex)
                    }
                };
        }
        else
        {
            // The closure keeps the item instance passed in at the time of this rebuild.
            GetTooltipContent = () =>
                CandideTooltipHelper.BuildItemTooltipContent(item.Data, item,
                    false, ItemTutorialContext.None, false, null);
            _icon.Icon = item.Data.Icon;
        }
    }

    public override void Update(GameTime gameTime)
    {
        if (_inventory == null)
        {
            return;
        }

        var equippedItem =
            _inventory.Model.InventorySlots[
                _slotIndex];
        Set(equippedItem, _inventory.Model);

        base.Update(gameTime);
    }
}
