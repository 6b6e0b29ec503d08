/*
 * Shows one coin type of an inventory's money as an icon with a count label, and routes the
 * player's actions on it to callbacks that the owner sets. The slot stays hidden and disabled
 * until SetMoney finds a nonzero amount, or a filter flag, for its coin type. Pickup, and the
 * keyboard drop key, need Inventory to be set and not loot-only; a null Inventory counts as
 * loot-only. Right-click, the special action, controller Y and the drop key call the optional Func
 * fields and do nothing while those are null.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Containers;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Data;
using Shared.Helpers;
using Shared.Models.Items;
using Calratec.GameModels;
using Calratec.GameModels.Models.Items;
using Calratec.Input;
using Calratec.UI;
using Calratec.CalratecUI.Components.Holder;

namespace Calratec.CandideUI.Components.Holder;

public class CoinSlot : CandideHolderBase
{
    private readonly CandideIcon _icon;

    private readonly CandideTextLabel _label;

    protected readonly CandidePanel Panel;

    public override CandideHolderType Type => CandideHolderType.CoinSlot;

    public readonly int CoinType;

    /// <summary>
    /// Read fresh from Inventory on every access, not from the amount given to SetMoney; it is zero
    /// when there is no inventory or its Money is null.
    /// </summary>
    public ulong ValueForCoin => Inventory is { Model.Money: not null }
        ? MoneyHelper.GetValueForCoin(Inventory.Model.Money!.Value, CoinType).Item1
        : 0;

    private ulong _money;
    
    public Func<CoinSlot, bool>? OnMouseRightClickFunc;
    public Func<CoinSlot, bool>? OnMouseSpecialClickFunc;
    /// <summary>
    /// Called with this slot and the amount to drop; a tap or the drop key passes one coin's
    /// multiplier, a held Y passes the whole slot value.
    /// </summary>
    public Func<CoinSlot, ulong, bool>? OnDropMoney;
    public SimpleInventory? Inventory;

    public void SetMoney(ulong money)
    {
        (ulong amount, bool isFilter) = MoneyHelper.GetValueForCoin(money, CoinType);
        // A zero amount hides the slot unless MoneyHelper flags the coin type as a filter.
        Enabled = amount != 0 || isFilter;
        Visible = Enabled;

        _label.Text = CandideInventorySlot.GetItemCountText(amount);
        this._money = money;
    }

    public CoinSlot(int coinType)
    {
        // Starts hidden so an empty slot draws nothing until the first SetMoney call.
        Enabled = false;
        Visible = false;

        CoinType = coinType;
        AcceptsDrop = true;
        AcceptsPickup = true;
        
        var coinIcon = MoneyHelper.GetCoinIcon(coinType);
        _icon = new CandideIcon(IconFlag.Background | IconFlag.Border) { Icon = coinIcon };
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
        
        // Coin types 0 to 3 each get their own tooltip string id; any other value throws from the
        // constructor. The lambda builds a new label each time the tooltip is asked for.
        Func<IEnumerable<CandideUiElement>?>? getTextContent = coinType switch
        {
            0 => () => [new CandideTextLabel { StringId = "money*item:name" }],
            1 => () => [new CandideTextLabel { StringId = "money:1*item:name" }],
            2 => () => [new CandideTextLabel { StringId = "money:2*item:name" }],
            3 => () => [new CandideTextLabel { StringId = "money:3*item:name" }],
            _ => throw new ArgumentException("CoinDraggableHolderContent: Invalid coin type"),
        };
        this.GetTooltipContent = getTextContent;

        Panel.AddChild(_icon);
        Panel.AddChild(_label);
        
        SetChild(Panel);
    }

    public override ICandideDraggableHolderContent? GetPickupContent()
    {
        // A null inventory falls to true through ?? and so blocks pickup, just like a loot-only
        // one.
        if (Inventory?.Model.IsLootOnly ?? true) return null;
        if (ValueForCoin == 0) return null;
        return new MoneyCalratecDraggableHolderContent(this, Inventory, ValueForCoin, CoinType);
    }

    protected override bool OnSpecialAction()
    {
        if (OnMouseSpecialClickFunc == null) return false;
            
        OnMouseSpecialClickFunc.Invoke(this);
        return true;
    }

    public override void OnMouseSecondaryDown()
    {
        // This gate reads Enabled while the Y handler reads Visible; SetMoney keeps both equal.
        if(!Enabled) return;
        if (OnMouseRightClickFunc == null) return;
        OnMouseRightClickFunc.Invoke(this);
    }

    public override void OnControllerYPressed(bool yWasHeld)
    {
        if (!Visible) return;
        
        // A tap drops one coin's worth, the multiplier for this coin type.
        if (!yWasHeld)
        {
            OnDropMoney?.Invoke(this, MoneyHelper.GetMultiplierForCoinType(CoinType));
            return;
        }

        // A hold drops everything in the slot: for example, 5 coins with a multiplier of 100 gives
        // 500; zero coins sends nothing.
        var val = ValueForCoin * MoneyHelper.GetMultiplierForCoinType(CoinType);
        if (val == 0) return;
        
        OnDropMoney?.Invoke(this, val);
    }

    public override void Update(GameTime gameTime)
    {
        // The base update runs first, so IsHovered is current for the drop-key check below.
        base.Update(gameTime);

        if (!Enabled) return;
        
        if (IsHovered)
        {
            if (Inventory?.Model.IsLootOnly ?? true) return;
            if (Keybinds.MouseKeyboardInventoryDropItem.Pressed())
            {
                OnDropMoney?.Invoke(this, MoneyHelper.GetMultiplierForCoinType(CoinType));
            }
        }
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        // Counts longer than three characters, such as "1234", are squeezed to two-thirds width so
        // they fit the icon; shorter ones reset to full scale.
        if (_label.Text.Length > 3)
        {
            _label.TransformScale = new Vector2(2f / 3f, 1);
        }
        else
        {
            _label.TransformScale = Vector2.One;
        }

        base.InternalDraw(context);
    }
}
