using System;
using Calratec.CalratecUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.GameModels;
using Calratec.GameModels.Models.Items;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Shared.Data;

namespace Calratec.CandideUI.Components.Holder;

/// <summary>
/// One slot of an inventory, showing the item at SlotIndex of the live inventory model with its
/// stack count. Items are picked up from and dropped on it; a right click and the special action
/// go to the funcs the owning control sets. Update() reads the slot again.
/// </summary>
public class CandideInventorySlot : CandideHolderBase
{
    public override CandideHolderType Type => CandideHolderType.InventorySlot;

    /// <summary>
    /// Frames of the highlight that holders drawn as active share.
    /// </summary>
    public static readonly SpriteSheet ActiveAnimationSpriteSheet =
        Content.SpriteSheet("media/interface/ui_parts/menu_selectiongraticule_16_activated_strip3", 24, 24);

    public readonly SimpleInventory Inventory;

    public readonly int SlotIndex;

    protected readonly CandidePanel Panel;

    private readonly CandideIcon _icon;

    private readonly CandideTextLabel _label;

    public Func<CandideInventorySlot, bool>? OnMouseRightClickFunc;

    public Func<CandideInventorySlot, bool>? OnMouseSpecialClickFunc;

    public bool IsEmptySlot => Inventory.Model.InventorySlots[SlotIndex] == null;

    /// <summary>
    /// Text of a stack count.
    /// </summary>
    public static string GetItemCountText(ulong amount) => amount.ToString();

    public CandideInventorySlot(SimpleInventory inventory, int index)
    {
        Inventory = inventory;
        SlotIndex = index;
        AcceptsDrop = true;
        AcceptsPickup = true;

        _icon = new CandideIcon(IconFlag.Background | IconFlag.Border);
        var iconSize = CandideIcon.GetIconSizeForFlags(IconFlag.Background | IconFlag.Border);
        Panel = new CandidePanel
        {
            Width = (int)iconSize.X,
            Height = (int)iconSize.Y,
            Padding = new CandideThickness(2),
        };
        _label = new CandideTextLabel
        {
            TextStyle = CandideTextStyle.ItemStackText,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Bottom,
            Padding = new CandideThickness(0, 0, 0, -2),
            ShadowColor = Color.Transparent,
        };
        Panel.AddChild(_icon);
        Panel.AddChild(_label);
        SetChild(Panel);
    }

    /// <summary>
    /// Shows the slot's current item: icon, stack count (only for stackable items), tooltip and
    /// the holder style of the item's tier.
    /// </summary>
    public virtual void Update()
    {
        var item = Inventory.Model.InventorySlots[SlotIndex];
        if (item == null)
        {
            _icon.Icon = null;
            _label.Text = string.Empty;
            GetTooltipContent = null;
            HolderStyle = HolderStyle.Silver;
            return;
        }

        var data = ItemDataBase.GetItemDataOrMissing(item.BaseDataId);
        _icon.Icon = data.Icon;
        _label.Text = data.MaxStackSize > 1 ? GetItemCountText((ulong)item.StackCount) : string.Empty;
        GetTooltipContent = () => CandideTooltipHelper.BuildItemTooltipContent(data, item, tutorialContext:
            Inventory.Model.Id == GameState.LocalPlayer.Character?.Character.CharacterInventoryModel.InventoryId
                ? ItemTutorialContext.PlayerInventory : ItemTutorialContext.None);
        HolderStyle = data.Tier switch
        {
            2 => HolderStyle.Green,
            3 => HolderStyle.Blue,
            4 => HolderStyle.Orange,
            5 => HolderStyle.Red,
            6 => HolderStyle.Gold,
            _ => HolderStyle.Silver
        };
    }

    public override ICandideDraggableHolderContent? GetPickupContent()
    {
        if (IsEmptySlot) return null;
        return new ItemCalratecDraggableHolderContent(this, Inventory, SlotIndex);
    }

    protected override bool OnSpecialAction()
    {
        return OnMouseSpecialClickFunc?.Invoke(this) ?? false;
    }

    public override void OnMouseSecondaryDown()
    {
        base.OnMouseSecondaryDown();
        if (!Enabled) return;
        OnMouseRightClickFunc?.Invoke(this);
    }

    public override void OnControllerXPressed()
    {
        base.OnControllerXPressed();
        if (!Enabled) return;
        OnMouseRightClickFunc?.Invoke(this);
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        // Counts longer than three characters are squeezed to two thirds of the width, as on the
        // coin slots.
        _label.TransformScale = _label.Text.Length > 3 ? new Vector2(2f / 3f, 1) : Vector2.One;
        base.InternalDraw(context);
    }
}
