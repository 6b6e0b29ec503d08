using System;
using System.Collections.Generic;
using Calratec.CalratecUI.TradingPost.Contexts;
using Calratec.CalratecUI.TradingPost.DisplayStates;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.TownOverview.Components;
using Calratec.GameModels;
using Calratec.World;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;

namespace Calratec.CandideUI.TradingPost.Components;

/// <summary>
/// The world map of the trading post: a holder on every town of the list, the selected one
/// highlighted (a click on a town with a trading post selects it), and a line for each trade route of the selected town. Holders and lines follow the
/// map as it is dragged and zoomed.
/// </summary>
public class TradingPostMapUserControl : AbstractMapControl
{
    /// <summary>
    /// The highlight frames that every highlighted town holder shows in step.
    /// </summary>
    public static FrameAnimation ActiveAnimation = new(0.6f, [0, 1, 2]);

    /// <summary>
    /// Seconds since the control was made; the route lines move their dashes by it.
    /// </summary>
    public float Timer;

    private readonly CandidePanel _overlay;
    private readonly Dictionary<Guid, TownHolder> _towns = new();
    private readonly Dictionary<Guid, (UiTradeRouteLine Line, Guid From, Guid To)> _routes = new();
    private Dictionary<Guid, TownListDisplayData> _townData = new();

    public TradingPostMapUserControl()
    {
        ClipToBounds = true;
        HorizontalAlignment = HorizontalAlignment.Stretch;
        VerticalAlignment = VerticalAlignment.Stretch;

        Map = new CandideDraggableMap((context, offset, viewPort, zoom, centerTile) =>
        {
            var world = ExteriorWorldHandler.WorldMap;
            world.Context = WorldMap.WorldMapContext.FullScreen;
            world.DrawExteriorMap(context.SpriteBatch, offset, viewPort, zoom, centerTile, 1);
        })
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
        };

        _overlay = new CandidePanel { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };

        AddChild(new CandideImage
        {
            Background = Color.Black,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
        });
        AddChild(Map);
        AddChild(_overlay);
    }

    /// <summary>
    /// Rebuilds the holders and route lines; the map is centred on the selected town.
    /// </summary>
    public void SetState(Dictionary<Guid, TownListDisplayData> towns, SelectedTownDisplayData? selectedTown)
    {
        _townData = towns;
        _overlay.ClearChildren();
        _towns.Clear();
        _routes.Clear();

        if (selectedTown != null)
        {
            foreach (var routeId in selectedTown.TownTradeRoutes)
            {
                if (!GameState.TryGetActiveTradeRoute(routeId, out var route))
                    continue;
                var line = new UiTradeRouteLine(this, routeId)
                {
                    CurrentTradeRouteTimer = route.Timer,
                    CurrentTradeRouteRouteTime = route.CalculatedRouteTime,
                    CurrentTradeRouteStatus = route.Status,
                };
                _routes[routeId] = (line, route.HomeTownId, route.DestinationTownId);
                _overlay.AddChild(line);
            }
        }

        foreach (var (townId, town) in towns)
        {
            var holder = new TownHolder(townId, this) { Highlight = selectedTown?.TownId == townId };
            if (town.TradingPostBuildingId is { } tradingPostId)
                holder.Clicked += (_, _) => TradingPostContext.SetSelectedTown(townId, tradingPostId);
            _towns[townId] = holder;
            _overlay.AddChild(holder);
            if (selectedTown?.TownId == townId)
                Map.WoldTileCenterPos = town.TileBounds.Center.ToVector2();
        }
    }

    public override void Update(GameTime gameTime)
    {
        var seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
        Timer += seconds;
        ActiveAnimation.Update(seconds);

        base.Update(gameTime);

        var tileToScreen = Map.GetTileToScreenTransform();
        var origin = CalculateScreenPosition();
        foreach (var (townId, holder) in _towns)
        {
            var position = TownScreenPosition(townId, ref tileToScreen) - origin;
            holder.Left = (int)(position.X - holder.LayoutBounds.Width / 2f);
            holder.Top = (int)(position.Y - holder.LayoutBounds.Height / 2f);
        }

        foreach (var (line, from, to) in _routes.Values)
        {
            var lineScreenPosition = line.CalculateScreenPosition();
            line.StartPosition = TownScreenPosition(from, ref tileToScreen) - lineScreenPosition;
            line.EndPosition = TownScreenPosition(to, ref tileToScreen) - lineScreenPosition;
        }
    }

    private Vector2 TownScreenPosition(Guid townId, ref Matrix tileToScreen)
    {
        if (!_townData.TryGetValue(townId, out var town))
            return Vector2.Zero;
        var center = town.TileBounds.Center.ToVector2();
        var screen = Vector2.Zero;
        VectorExtension.Transform(ref center, ref tileToScreen, ref screen);
        return screen;
    }
}
