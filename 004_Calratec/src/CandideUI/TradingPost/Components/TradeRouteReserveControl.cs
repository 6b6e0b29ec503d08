/*
 * Lays out two reserve spinners side by side, home in the left grid column and destination in the
 * right, each preceded by the same reserve-units label. It has no logic of its own. The trade
 * route modal reads both spinners' values directly for its reserve summaries and for the reserve
 * amounts it sends with the request.
 */
using DorleZa.Shared;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CalratecUI.Input;
using Shared.Models.Items;
using Shared.Text;
using FontStashSharp.RichText;

namespace Calratec.CandideUI.TradingPost.Components
{
    public class TradeRouteReserveControl : CandidePanel
    {
        /// <summary>
        /// Public and read-only so the owner reads Value directly. It ranges from 0 to 999, and the
        /// player may type a value.
        /// </summary>
        public readonly CalratecIntSpinner SourceReserveSpinner;
        public readonly CalratecIntSpinner DestinationReserveSpinner;

        public TradeRouteReserveControl()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch;
            var stackPanel = new CandideVerticalStackPanel
                { HorizontalAlignment = HorizontalAlignment.Stretch, DefaultColumnProportion = Proportion.Fill };

            var panel = new CandideGrid()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            
            // Grid column 0, while the destination panel takes column 1.
            var sourcePanel = new CalratecHorizontalStackPanel()
            {
                GridColumn = 0,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };
            
            sourcePanel.AddChild(new TranslationCenteredLabel(90)
            {
                StringId = "TradingPost_ReserveUnits",
                TextAlign = TextHorizontalAlignment.Right,
                Margin = new CandideThickness(0, 0, 6, 0),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            });

            SourceReserveSpinner = new CalratecIntSpinner
                { Min = 0, Max = 999, AllowPlayerInput = true };
            
            sourcePanel.AddChild(SourceReserveSpinner);

            
            var destinationPanel = new CalratecHorizontalStackPanel()
            {
                GridColumn = 1,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };
            
            destinationPanel.AddChild(new TranslationCenteredLabel(90)
            {
                StringId = "TradingPost_ReserveUnits",
                TextAlign = TextHorizontalAlignment.Right,
                Margin = new CandideThickness(0, 0, 6, 0),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            });

            // Same 0 to 999 limits as the source spinner, and each reserve is set independently.
            DestinationReserveSpinner = new CalratecIntSpinner
                { Min = 0, Max = 999, AllowPlayerInput = true };
            
            destinationPanel.AddChild(DestinationReserveSpinner);
            
            panel.AddChild(sourcePanel);
            panel.AddChild(destinationPanel);
            
            stackPanel.AddChild(panel);
            AddChild(stackPanel);
        }
    }
}
