/*
 * Uses the same four-coin layout as CoinsDisplay, from type 3 first down to type 0 last, but built
 * from public CoinSlot holders. Money changes are forwarded to all four slots through SetMoney.
 */
using Calratec.CandideUI.Components.Holder;
using Calratec.CalratecUI.Containers;

namespace Calratec.CandideUI.Components.Displays;

public class CoinsHolderDisplay : CalratecHorizontalStackPanel
{
    public readonly CoinSlot Coin1Holder;
    public readonly CoinSlot Coin2Holder;
    public readonly CoinSlot Coin3Holder;
    public readonly CoinSlot Coin4Holder;

    private ulong _money;

    public ulong Money
    {
        get => _money;
        set
        {
            if (_money == value)
                return;
            
            _money = value;
            UpdateIconLabels();
        }
    }

    private void UpdateIconLabels()
    {
        Coin1Holder.SetMoney(_money);
        Coin2Holder.SetMoney(_money);
        Coin3Holder.SetMoney(_money);
        Coin4Holder.SetMoney(_money);
    }

    /// <summary>
    /// Unlike CoinsDisplay, the constructor does not call UpdateIconLabels. Because the setter
    /// ignores a value equal to the current zero, the slots get their first SetMoney only when
    /// Money becomes nonzero.
    /// </summary>
    public CoinsHolderDisplay()
    {
        Padding = new CandideThickness(1);
        
        Coin1Holder = new CoinSlot(0);
        Coin2Holder = new CoinSlot(1);
        Coin3Holder = new CoinSlot(2);
        Coin4Holder = new CoinSlot(3);
        
        AddChild(Coin4Holder);
        AddChild(Coin3Holder);
        AddChild(Coin2Holder);
        AddChild(Coin1Holder);
    }
}
