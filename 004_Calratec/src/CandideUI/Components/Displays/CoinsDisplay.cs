/*
 * Shows an amount of money as four coin widgets, one for each coin type from 0 to 3, in a
 * horizontal stack. Setting Money pushes the total to every widget. Each widget asks MoneyHelper
 * how many of its coin the total holds, and hides itself when that count is zero and not over the
 * cap.
 */
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared.Helpers;

namespace Calratec.CandideUI.Components.Displays;

public class CoinsDisplay : CalratecHorizontalStackPanel
{
    private readonly CoinDisplay _coin1Display;
    private readonly CoinDisplay _coin2Display;
    private readonly CoinDisplay _coin3Display;
    private readonly CoinDisplay _coin4Display;

    private ulong _money;

    public ulong Money
    {
        get => _money;
        set
        {
            // Setting the same value again skips the refresh of all four coins.
            if (_money == value)
                return;
            
            _money = value;
            UpdateIconLabels();
        }
    }

    private void UpdateIconLabels()
    {
        _coin1Display.SetMoney(_money);
        _coin2Display.SetMoney(_money);
        _coin3Display.SetMoney(_money);
        _coin4Display.SetMoney(_money);
    }

    public CoinsDisplay()
    {
        Padding = new CandideThickness(1);
        
        _coin1Display = new CoinDisplay(0);
        _coin2Display = new CoinDisplay(1);
        _coin3Display = new CoinDisplay(2);
        _coin4Display = new CoinDisplay(3);
        
        // Children are added from type 3 down to type 0, so type 3 sits first in the stack and
        // type 0 last.
        AddChild(_coin4Display);
        AddChild(_coin3Display);
        AddChild(_coin2Display);
        AddChild(_coin1Display);
        
        // This runs once with the initial zero, so every coin's visibility and label are set
        // before the first Money change.
        UpdateIconLabels();
    }
}

public class CoinDisplay : CandidePanel
{
    private readonly CandideIcon _icon;
    private readonly CandideTextLabel _label;
    public readonly int CoinType;

    public void SetMoney(ulong money)
    {
        // Enabled and Visible change together, so a hidden coin is also disabled.
        var (value, moreThanCap) = MoneyHelper.GetValueForCoin(money, CoinType);
        Enabled = value != 0 || moreThanCap;
        Visible = Enabled;

        _label.Text = value.ToString();
    }

    public CoinDisplay(int coinType)
    {
        CoinType = coinType;
        _icon = new CandideIcon(IconFlag.Medium)
        {
            Icon = MoneyHelper.GetCoinIcon(coinType)
        };
        Vector2 v = CandideIcon.GetIconSizeForFlags(IconFlag.Medium);
        
        _label = new()
        {
            TextStyle = CandideTextStyle.ItemStackText,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Bottom,
            Padding = new (0, 0, 0, -2), // Puts the text more on top of the icon
            ShadowColor = Color.Transparent // Make it easier to read
        };

        Width = (int)v.X;
        Height = (int)v.Y;
        Padding = new CandideThickness(2);

        AddChild(_icon);
        AddChild(_label);
    }
}
