/*
 * Represents an empty store slot: a blank, icon-sized panel with 2 pixels of padding that reports
 * the StoreSlot holder type and accepts both drops and pickups, so items can be dragged onto or
 * out of it.
 */
using Calratec.CandideUI.Containers;
using DorleZa.Shared.Graphics;

namespace Calratec.CandideUI.Components.Holder;

public class CandideEmptyShopSlot : CandideHolderBase
{
    private readonly CandidePanel _panel;

    public override CandideHolderType Type => CandideHolderType.StoreSlot;

    public CandideEmptyShopSlot()
    {
        AcceptsDrop = true;
        AcceptsPickup = true;
        
        var iconSize = CandideIcon.GetIconSizeForFlags(IconFlag.Default);
        _panel = new CandidePanel()
        {
            Width = (int)iconSize.X,
            Height = (int)iconSize.Y,
            Padding = new CandideThickness(2),
        };
        
        
        SetChild(_panel);
    }
}
