using System;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using DorleZa.Shared.Graphics;
using Shared.Data;
using Shared.Models.Shops;

namespace Calratec.CandideUI.Components.Holder;

/// <summary>
/// A shop's good in the shop grid. Dragging it onto an inventory slot buys one (the dragged
/// content does the purchase); a right click and the special action go to the funcs the shop
/// control sets. Items sold to the shop are dropped on it.
/// </summary>
public class CandideItemShopSlot : CandideHolderBase
{
    public override CandideHolderType Type => CandideHolderType.StoreSlot;

    public readonly Shop Shop;

    public readonly string ItemId;

    private readonly Guid _jobId;

    public Func<CandideItemShopSlot, bool>? OnMouseRightClickFunc;

    public Func<CandideItemShopSlot, bool>? OnMouseSpecialClickFunc;

    public bool IsEmptySlot => string.IsNullOrEmpty(ItemId);

    public CandideItemShopSlot(Shop shop, string itemId, Guid jobId)
    {
        Shop = shop;
        ItemId = itemId;
        _jobId = jobId;
        AcceptsDrop = true;
        AcceptsPickup = true;

        var itemData = ItemDataBase.GetItemDataOrMissing(itemId);
        var icon = new CandideIcon(IconFlag.Background | IconFlag.Border) { Icon = itemData.Icon };
        var iconSize = CandideIcon.GetIconSizeForFlags(IconFlag.Background | IconFlag.Border);
        var panel = new CandidePanel
        {
            Width = (int)iconSize.X,
            Height = (int)iconSize.Y,
            Padding = new CandideThickness(2),
        };
        panel.AddChild(icon);
        SetChild(panel);
        GetTooltipContent = () => CandideTooltipHelper.BuildItemTooltipContent(itemData);
    }

    public override ICandideDraggableHolderContent? GetPickupContent() =>
        IsEmptySlot ? null : new ShopCandideDraggableHolderContent(this, Shop.Id, ItemId, 1, _jobId);

    protected override bool OnSpecialAction() => OnMouseSpecialClickFunc?.Invoke(this) ?? false;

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
}
