/*
 * Shows a label beside an integer spinner for choosing how many units to trade, limited by Min 1
 * and Max 9. The spinner is public so the owner reads its value or reacts to its changes directly.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CalratecUI.Input;
using Shared.Text;
using Calratec.CandideUI.Components.Displays;

namespace Calratec.CandideUI.TradingPost.Components;

public class TradeRouteUnitsControl : CandidePanel
{
    public readonly CalratecIntSpinner Spinner;

    public TradeRouteUnitsControl()
    {
        var horizontalStackPanel = new CalratecHorizontalStackPanel();
        horizontalStackPanel.AddChild(new CandideTextLabel
        {
            StringId = (StringId)"TradingPost_HowManyUnitsToTrade",
            Margin = new CandideThickness(0, 0, 12, 0),
            VerticalAlignment = VerticalAlignment.Center,
        });
        // AllowPlayerInput lets the player type a value as well as step it.
        Spinner = new CalratecIntSpinner
        {
            Min = 1,
            Max = 9,
            AllowPlayerInput = true,
        };
        horizontalStackPanel.AddChild(Spinner);
        AddChild(horizontalStackPanel);
    }
}
