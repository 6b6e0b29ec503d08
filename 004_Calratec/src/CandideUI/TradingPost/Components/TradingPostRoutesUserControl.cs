/*
 * Each SetState call empties the scrolling list and rebuilds it from the given town and mode, so
 * nothing is kept between calls. The town name and the new-route button always show. The button
 * only asks TradingPostContext to toggle the mode, passing the opposite of the flag this list was
 * built with. In creation mode the list offers destination buttons, which hand both towns and both
 * trading post buildings to the route editor. Otherwise it shows one TradeRouteUserControl for
 * each active route of the town.
 */
using Calratec.CalratecUI.TradingPost;
using Calratec.CalratecUI.TradingPost.Contexts;
using Calratec.CalratecUI.TradingPost.DisplayStates;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.GameModels;
using Shared.Text;

namespace Calratec.CandideUI.TradingPost.Components;

/// <summary>
/// The selected town's side of the trading post: its name, its trade routes, and the button that
/// starts a new route. While a new route is being started, the other towns with a trading post are
/// listed instead; picking one opens the route editor.
/// </summary>
public class TradingPostRoutesUserControl : CandidePanel
{
    private const int ButtonWidth = 200;

    /// <summary>
    /// A single column that fills the width, so the centered labels and buttons center across the
    /// whole panel.
    /// </summary>
    private readonly CandideVerticalStackPanel _list = new()
    {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        DefaultColumnProportion = Proportion.Fill,
    };

    public TradingPostRoutesUserControl()
    {
        HorizontalAlignment = HorizontalAlignment.Stretch;
        VerticalAlignment = VerticalAlignment.Stretch;
        var scrollViewer = new CandideVerticalScrollViewer();
        // Only the list scrolls, inside the panel that stretches to fill its space.
        scrollViewer.SetChild(_list);
        AddChild(scrollViewer);
    }

    public void SetState(SelectedTownDisplayData? selectedTown, bool creatingNewTradeRoute)
    {
        // Old children are dropped first, so a null town leaves the list empty.
        _list.ClearChildren();
        if (selectedTown == null)
            return;

        _list.AddChild(new CandideTextLabel
        {
            Text = selectedTown.TownName,
            TextStyle = CandideTextStyle.Title,
            HorizontalAlignment = HorizontalAlignment.Center,
        });
        // The click sends the opposite of the flag captured when the list was built, so the button
        // always reverses the mode that is on screen.
        _list.AddChild(new CandideLabelButton(ButtonWidth)
        {
            Text = StringDefinitions.GetString("TradingPost_NewTradeRoute"),
            HorizontalAlignment = HorizontalAlignment.Center,
            Margin = new CandideThickness(0, 4),
            OnClickAction = () => TradingPostContext.SetToggleCreateNewTradeRoute(!creatingNewTradeRoute),
        });

        if (creatingNewTradeRoute)
        {
            foreach (var town in TradingPostContext.State.TownListDisplayData.Values)
            {
                // The town itself is skipped, and so is any town without a trading post building,
                // because a route joins two trading posts.
                if (town.TownId == selectedTown.TownId || town.TradingPostBuildingId == null)
                    continue;
                // Each button's click action keeps its own destination.
                var destination = town;
                _list.AddChild(new CandideLabelButton(ButtonWidth)
                {
                    Text = destination.TownName,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Margin = new CandideThickness(0, 2),
                    OnClickAction = () =>
                    {
                        // When a lookup fails, its out value stays null and is passed to the
                        // editor as it is.
                        GameState.Towns.TryGetValue(selectedTown.TownId, out var homeTown);
                        GameState.Towns.TryGetValue(destination.TownId, out var destinationTown);
                        TradingPostContext.SetEditTradeRouteData(homeTown, selectedTown.TradingPostBuildingId,
                            destinationTown, destination.TradingPostBuildingId, true);
                    },
                });
            }
            // While a new route is being chosen, the existing routes are not listed.
            return;
        }

        foreach (var routeId in selectedTown.TownTradeRoutes)
        {
            // Route ids that no longer match an active route are skipped without notice.
            if (!GameState.TryGetActiveTradeRoute(routeId, out var route))
                continue;
            var routeControl = new TradeRouteUserControl
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new CandideThickness(0, 2),
            };
            // Each control gets a fresh display state built from its route.
            routeControl.SetState(new TradeRouteDisplayState(route));
            _list.AddChild(routeControl);
        }
    }
}
