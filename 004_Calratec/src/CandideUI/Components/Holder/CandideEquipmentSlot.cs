/*
 * An inventory slot for one equipment index that overlays a placeholder icon for that index. The
 * icon shows only while the slot is empty; while IsLocked it becomes a lock icon and keeps its
 * visibility as it was. Empty slots get a tooltip naming the equipment slot, and the per-frame
 * Update brightens the icon while it is hovered. Dropping an item plays a weapon sound for
 * main-hand and off-hand slots and an armor sound for the rest.
 */
using System;
using Calratec.GameModels.Models.Items;
using DorleZa.Shared.Graphics;
using ObteRa.Helpers;
using Microsoft.Xna.Framework;
using Shared.Models.Items;
using Calratec.Sound;

namespace Calratec.CandideUI.Components.Holder;

public class CandideEquipmentSlot : CandideInventorySlot
{
    private readonly CandideIcon _equipmentIcon;

    public override CandideHolderType Type => CandideHolderType.EquipmentSlot;
    
    private bool _isLocked = false;
    public bool IsLocked
    {
        get => _isLocked;
        set
        {
            if (_isLocked == value)
                return;
            _isLocked = value;
            // Locking swaps the image and freezes visibility, because Update skips visibility
            // while locked. Unlocking restores the index icon and matches its visibility to
            // emptiness again.
            _equipmentIcon.Icon = _isLocked ? "ui:lock" : EquipmentSimpleInventoryHelper.GetIconForEquipmentIndex(SlotIndex);
            if (!_isLocked)
            {
                _equipmentIcon.Visible = IsEmptySlot;
            }
        }
    }

    protected override void PlayDropSound()
    {
        // The equipment type comes from the slot's own index, not from the dropped item.
        if (EquipmentSimpleInventoryHelper.EquipmentSlotType[SlotIndex] is EquipmentType.MainHand or EquipmentType.OffHand)
        {
            SoundPlayer.PlayEventOneShot("event:/interface/player inventory/ui_inventory_equip_weapon", 1f, 1f);
        }
        else
        {
            SoundPlayer.PlayEventOneShot("event:/interface/player inventory/ui_inventory_equip_armor", 1f, 1f);
        }
    }

    public CandideEquipmentSlot(SimpleInventory inventory, int index) : base(inventory, index)
    {
        _equipmentIcon = new CandideIcon(IconFlag.Default)
        {
            Icon = EquipmentSimpleInventoryHelper.GetIconForEquipmentIndex(index),
            Visible = IsEmptySlot
        };
        
        // The name tooltip is set here only if the slot is empty at construction; Update sets it
        // again whenever it later finds the slot empty.
        if (IsEmptySlot)
        {
            GetTooltipContent = () => [
                new CandideTextLabel
                {
                    Text = EquipmentSimpleInventoryHelper
                        .GetNameForEquipmentIndex(SlotIndex)
                }];
        }
            
        Panel.AddChild(_equipmentIcon);
    }

    public override void Update()
    {
        base.Update();
        // IsEmptySlot is read once, after the base refresh, so the tooltip and the icon act on the
        // same value.
        var emptySlot = IsEmptySlot;
        if (emptySlot)
        {
            GetTooltipContent = () => [new CandideTextLabel{Text = EquipmentSimpleInventoryHelper.GetNameForEquipmentIndex(SlotIndex)}];
        }

        if (!IsLocked)
        {
            _equipmentIcon.Visible = emptySlot;
        }
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);

        if (IsHovered)
        {
            // The flag is toggled with OR and AND-NOT, so any other flags on the icon stay as they
            // are.
            _equipmentIcon.IconFlags |= IconFlag.LightDiffuse;
        }
        else
        {
            _equipmentIcon.IconFlags &= ~IconFlag.LightDiffuse;
        }
    }
}
