/*
 * A holder slot that shows an item chosen as a gift without taking the item out of its inventory.
 * SetCommittedGift records or clears the item, the source inventory id and an optional amount, and
 * sets the icon, stack label, tooltip and frame colour. Update keeps the icon and label in step
 * with the recorded item every frame. A secondary click or the controller X button clears the
 * slot.
 */
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Models.Items;

using Calratec.CalratecUI.Components.Holder;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Text;
using Calratec.CandideUI.Tooltip;
using Calratec.CandideUI;
using Calratec.CandideUI.Components;

namespace Calratec.CalratecUI.Components.Holder;

public class ItemGiftSlot : CandideHolderBase
{
    public override CandideHolderType Type => CandideHolderType.GiftSlot;

    public ItemInstanceModel? ItemInstance;

    public int? Amount;

    public Guid? CommittedInventoryId { get; private set; }

    private readonly CandideIcon _icon;

    private readonly CandideTextLabel _label;

    protected readonly CandidePanel Panel;

    private ItemData? _currentItemData;

    /// <summary>
    /// Both inventoryId and itemInstance are needed to show an item. If either is null, all three
    /// stored values are cleared together with the icon, label and tooltip. The label prefers
    /// stackAmount over the instance's StackCount, so a partial gift of 3 from a stack of 10 shows
    /// 3.
    /// </summary>
    public virtual void SetCommittedGift(Guid? inventoryId, ItemInstanceModel? itemInstance = null, int? stackAmount = null)
    {
        if (itemInstance != null && inventoryId != null)
        {
            _currentItemData = ItemDataBase.GetItemDataOrMissing(itemInstance.BaseDataId);
            _icon.Icon = _currentItemData.Icon ?? "sam";
            if (_currentItemData.MaxStackSize > 1)
            {
                _label.Text = stackAmount?.ToString() ?? itemInstance.StackCount.ToString();
            }
            else
            {
                _label.Text = string.Empty;
            }

            GetTooltipContent = () => CandideTooltipHelper.BuildItemTooltipContent(_currentItemData, itemInstance);
        }
        else
        {
            _icon.Icon = null;
            _label.Text = string.Empty;
            _currentItemData = null;
            GetTooltipContent = null;
        }

        // These three assignments depend on each other: ItemInstance needs an inventory id,
        // CommittedInventoryId needs an item, and Amount needs the resulting ItemInstance.
        ItemInstance = inventoryId != null ? itemInstance : null;
        CommittedInventoryId = itemInstance != null ? inventoryId : null;
        Amount = ItemInstance != null ? stackAmount : null;
        UpdateHolderStyle();
    }

    public ItemGiftSlot()
    {
        AcceptsDrop = true;

        _icon = new CandideIcon();
        Vector2 iconSize = CandideIcon.GetIconSizeForFlags(IconFlag.Defaults);

        Panel = new CandidePanel { Width = (int)iconSize.X, Height = (int)iconSize.Y, Padding = new(2) };
        _label = new CandideTextLabel()
        {
            TextStyle = CandideTextStyle.ItemStackText,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Bottom,
            Padding = new CandideThickness(0, 0, 0, -2),
            ShadowColor = Color.Transparent
        };

        Panel.AddChild(_icon, false);
        Panel.AddChild(_label, false);

        SetChild(Panel);
    }

    /// <summary>
    /// Frame colour follows item tier: tiers 2 to 6 map to green, blue, orange, red and gold. Any
    /// other tier, and an empty slot, use silver.
    /// </summary>
    private void UpdateHolderStyle()
    {
        if (ItemInstance == null)
        {
            HolderStyle = HolderStyle.Silver;
            return;
        }

        HolderStyle = ItemInstance.Data.Tier switch
        {
            2 => HolderStyle.Green,
            3 => HolderStyle.Blue,
            4 => HolderStyle.Orange,
            5 => HolderStyle.Red,
            6 => HolderStyle.Gold,
            _ => HolderStyle.Silver
        };
    }

    /// <summary>
    /// Clears the slot when it holds an item. The player controller's interaction lock is set on
    /// every enabled secondary click, even when the slot is already empty.
    /// </summary>
    public override void OnMouseSecondaryDown()
    {
        if (!Enabled)
        {
            return;
        }

        Globals.Game.PlayerController.InteractionLock = true;
        if (ItemInstance != null)
        {
            SetCommittedGift(null, null, null);
        }
    }

    public override void OnControllerXPressed()
    {
        OnMouseSecondaryDown();
    }
    
    /// <summary>
    /// Re-reads the icon and label every frame, so when no Amount is set the label follows later
    /// StackCount changes of the recorded instance. This relies on SetCommittedGift having set
    /// _currentItemData together with ItemInstance.
    /// </summary>
    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        if (!Enabled)
        {
            return;
        }

        if (ItemInstance == null)
        {
            _icon.Icon = null;
            _label.Text = string.Empty;
            return;
        }

        _icon.Icon = _currentItemData!.Icon;
        if (_currentItemData.MaxStackSize > 1)
        {
            _label.Text = Amount?.ToString() ?? ItemInstance.StackCount.ToString();
        }
        else
        {
            _label.Text = string.Empty;
        }
    }
}
