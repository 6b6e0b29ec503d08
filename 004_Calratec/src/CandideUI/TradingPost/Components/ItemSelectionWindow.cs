/*
 * Shows a window listing what a trading post can offer, and reports the player's pick through the
 * callback given at construction. The header shows the post's town when the building and its town
 * are found, and the body starts as a loading spinner. Each time the window is shown, it requests
 * the available resources and items and turns the response into ItemTradeRouteAmount entries. It
 * then swaps the spinner for an ItemSearchControl wired to the callback. An error response closes
 * the window.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.GameModels;
using ObteRa.MessageModels.TradeRoutes;
using Calratec.Graphics;
using Calratec.Input;
using Calratec.Multiplayer.Network;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Services;
using DorleZa.Shared.Graphics;
using Shared.Data;
using Shared.Models.Items;
using Shared.Models.Construction;
using Shared.Text;

namespace Calratec.CandideUI.TradingPost.Components;

public class ItemSelectionWindow : CandideWindow
{
    private readonly TranslationCenteredIconLabel _iconLabel = new TranslationCenteredIconLabel()
    {
        HorizontalAlignment = HorizontalAlignment.Center,
    };
    private readonly CandideVerticalStackPanel _panel = new()
    {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        DefaultColumnProportion = Proportion.Fill
    };
    private readonly CandidePanel _contentPanel = new()
    {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Stretch,
    };
    /// <summary>
    /// Handler of the pending request. It is replaced on each show and removed on close.
    /// </summary>
    private GetResponseHandler? _getAvailableStuffHandler;
    private readonly Guid _tradingPostId;
    private readonly Action<ItemTradeRouteAmount> _onItemSelected;

    public ItemSelectionWindow(Guid tradingPostId, Action<ItemTradeRouteAmount> onItemSelected) : base(WindowGraphics.Standard)
    {
        Width = 192;
        Height = 300;

        _tradingPostId = tradingPostId;
        _onItemSelected = onItemSelected;

        // The header stays blank when the building is unknown, has no town, or its town is not
        // found.
        if (GameState.TryGetBuilding(tradingPostId, out var building) && 
            building.Model.TownId != null &&
            GameState.TryGetTown(building.Model.TownId.Value, out var town))
        {
            _iconLabel.Text = town.Model.GetLocalizedName();
            _iconLabel.Icon = town.Model.IconId;
        }
        _panel.AddChild(_iconLabel);
        _panel.AddChild(new CandideHorizontalSeparator
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Margin = new CandideThickness(0, 6),
        });

        _panel.AddChild(_contentPanel);

        _contentPanel.AddChild(new Spinner(0.5f)
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
        });
        
        SetChild(_panel);
    }

    private void GridOnItemSelected(object? sender, ItemTradeRouteAmount e)
    {
        _onItemSelected.Invoke(e);
    }


    protected override void OnWindowShown()
    {
        // Drops any earlier request handler before a new request is made, so only the latest one
        // is held.
        _getAvailableStuffHandler?.Remove();
        _getAvailableStuffHandler = TradeRoutesService.GetAvailableStuffForTradingPost(
            new GetAvailableStuffForTradingPostRequest
            {
                TradingPostBuildingId = _tradingPostId,
                CheckInternalItems = true,
                CheckInternalResources = true,
            },
            response =>
            {
                var control = new ItemSearchControl(ResponseToItemTradeAmounts(response))
                {
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                control.Grid.ItemSelected += GridOnItemSelected;
                // Clearing removes the spinner, or an earlier control, before the new one is
                // added. OnShow runs last, once the control is in the panel, so it can apply the
                // stored search.
                _contentPanel.ClearChildren();
                _contentPanel.AddChild(control);
                control.OnShow();
            },
            OnError,
            3f);
    }

    /// <summary>
    /// The error code is ignored, and any failure closes the window.
    /// </summary>
    private void OnError(byte obj)
    {
        Close();
    }

    /// <summary>
    /// Resources come first, then items, each with its translated name as SearchName and its
    /// available amount. Ids the databases do not know still produce entries through the OrMissing
    /// lookups rather than being skipped.
    /// </summary>
    private List<ItemTradeRouteAmount> ResponseToItemTradeAmounts(
        GetAvailableStuffForTradingPostResponse response)
    {
        List<ItemTradeRouteAmount> res = new List<ItemTradeRouteAmount>();

        foreach (var (resourceId, resourceAmount) in response.AvailableResources)
        {
            ConstructionResourceDataModel resourceData = ConstructionResourcesDataBase.GetConstructionResourceOrMissing(resourceId);

            res.Add(new ItemTradeRouteAmount
            {
                DataId = resourceId,
                Type = ItemType.Resource,
                SearchName = resourceData.Name.GetTranslation(),
                Amount = resourceAmount
            });
        }
        
        foreach (var (itemId, itemAmount) in response.AvailableItemIds)
        {
            ItemData resourceData = ItemDataBase.GetItemDataOrMissing(itemId);

            res.Add(new ItemTradeRouteAmount
            {
                DataId = itemId,
                Type = ItemType.Item,
                SearchName = resourceData.Name.GetTranslation(),
                Amount = itemAmount
            });
        }

        return res;
    }

    /// <summary>
    /// Clears the handler so a later show starts with no pending one.
    /// </summary>
    protected override void OnWindowClosed()
    {
        _getAvailableStuffHandler?.Remove();
        _getAvailableStuffHandler = null;
        base.OnWindowClosed();
    }
}
