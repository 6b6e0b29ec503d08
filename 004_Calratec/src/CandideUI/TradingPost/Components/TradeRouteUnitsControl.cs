using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Input;
using Shared.Text;

namespace Calratec.CandideUI.TradingPost.Components;

/// <summary>
/// Spinner for how many units a trade route moves per trip.
/// </summary>
public class TradeRouteUnitsControl : CandidePanel
{
    public readonly CandideIntSpinner Spinner;

    public TradeRouteUnitsControl()
    {
        var horizontalStackPanel = new CandideHorizontalStackPanel();
        horizontalStackPanel.AddChild(new CandideTextLabel
        {
            StringId = (StringId)"TradingPost_HowManyUnitsToTrade",
            Margin = new CandideThickness(0, 0, 12, 0),
            VerticalAlignment = VerticalAlignment.Center,
        });
        // The range is 1 to 9, so a unit count of zero can never be chosen here.
        Spinner = new CandideIntSpinner
        {
            Min = 1,
            Max = 9,
            AllowPlayerInput = true,
        };
        horizontalStackPanel.AddChild(Spinner);
        AddChild(horizontalStackPanel);
    }
}
