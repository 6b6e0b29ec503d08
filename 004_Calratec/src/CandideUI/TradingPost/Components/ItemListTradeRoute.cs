/*
 * Lets the player edit the list of trade-route items and amounts for one trading post. The public
 * ItemAmounts dictionary, keyed by data id, holds the state. UpdateData rebuilds one
 * ItemResourceAmountInput row per entry, and each row writes spinner changes back into the
 * dictionary or removes itself through OnRemove. The plus button opens an ItemSelectionWindow, and
 * a picked entry is added at amount 1 and triggers a rebuild. Callers that fill ItemAmounts
 * directly must call UpdateData before rows appear.
 */
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CalratecUI.Input;
using Calratec.CandideUI.Tooltip;
using Calratec.GameModels;
using Microsoft.Xna.Framework;
using Shared.Data;
using System;
using System.Collections.Generic;
using Shared;
using Shared.Models.Items;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Holder;
using static Calratec.Graphics.StyleHelper;
using ObteRa.MessageModels.TradeRoutes;
using Calratec.Multiplayer.Network;
using Shared.Models.Construction;
using Shared.Text;
using Calratec.CandideUI.Components.Displays;
using Calratec.GameModels.Services;
using Calratec.Input;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Calratec.CandideUI;
using Calratec.CalratecUI.TradingPost;

namespace Calratec.CandideUI.TradingPost.Components
{
    public class ItemListTradeRoute : CandidePanel
    {
        private readonly Guid _tradingPostId;
        private readonly CandideVerticalStackPanel _panel = new();

        /// <summary>
        /// Keyed by DataId, so a resource or item can appear at most once. When the spinner
        /// changes, the stored value is replaced by a copy rather than changed in place.
        /// </summary>
        public readonly Dictionary<string, ItemTradeRouteUserAmount> ItemAmounts = [];

        private readonly CandideIconButton _addBtn = new("plus_sign")
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            Margin = new CandideThickness(0, 6, 0, 0),
        };

        public ItemListTradeRoute(Guid tradingPostId)
        {
            Background = Color.Black;
            Height = 120;
            _tradingPostId = tradingPostId;

            var stackPanel = new CandideVerticalStackPanel
            {
                HorizontalAlignment = HorizontalAlignment.Center
            };

            var scroller = new CandideVerticalScrollViewer();
            scroller.SetChild(stackPanel);

            _addBtn.OnClickAction = AddNew;

            stackPanel.AddChild(_panel);
            stackPanel.AddChild(_addBtn);

            AddChild(scroller);
        }

        /// <summary>
        /// Discards every row and builds fresh ones in dictionary order. It runs after each add and
        /// remove, so no row control outlives a change to the set of keys.
        /// </summary>
        public void UpdateData()
        {
            _panel.ClearChildren();

            foreach (var (dataId, value) in ItemAmounts)
            {
                var element = new ItemResourceAmountInput(value, OnRemove);
                // The handler looks the key up again instead of using the captured value, so a
                // change for an entry that was removed is dropped. Example: setting the spinner to
                // 5 stores a copy of the entry with Amount 5.
                element.Spinner.ValueChanged += (_, val) =>
                {
                    if(ItemAmounts.TryGetValue(dataId, out var itemAmount))
                    {
                        ItemAmounts[dataId] = itemAmount with { Amount = val };
                    }
                };

                _panel.AddChild(element);
            }
        }

        /// <summary>
        /// Called by a row's remove button with that row's id. Removing an id that is absent does
        /// nothing to the dictionary but still rebuilds the rows.
        /// </summary>
        private void OnRemove(string dataId)
        {
            ItemAmounts.Remove(dataId);
            UpdateData();
        }

        /// <summary>
        /// The shared TradingPostWindow slot holds one selection window, so any open one is closed
        /// before the new window replaces it.
        /// </summary>
        private void AddNew()
        {
            TradingPostWindow.ItemSelectionWindow?.Close();
            TradingPostWindow.ItemSelectionWindow = new ItemSelectionWindow(_tradingPostId, OnItemSelected);
        }

        /// <summary>
        /// TryAdd ignores an id already in the list, which keeps its amount and skips the rebuild.
        /// New entries start at amount 1 and keep the picked type.
        /// </summary>
        private void OnItemSelected(ItemTradeRouteAmount itemTradeRouteAmount)
        {
            if(ItemAmounts.TryAdd(itemTradeRouteAmount.DataId, 
                new ItemTradeRouteUserAmount { Amount = 1, DataId = itemTradeRouteAmount.DataId, Type = itemTradeRouteAmount.Type}))
            {
                UpdateData();
            }
        }
    }


    /// <summary>
    /// One row: an icon with a tooltip, an amount spinner limited to 1..99, and a remove button
    /// that passes the row's DataId to the given callback.
    /// </summary>
    public class ItemResourceAmountInput : CalratecHorizontalStackPanel
    {
        public readonly CalratecIntSpinner Spinner;

        public ItemResourceAmountInput(ItemTradeRouteUserAmount amount, Action<string> onRemove)
        {
            var holder = new CandideHolderBase
            {
                Padding = new CandideThickness(2),
            };
            var icon = new CandideIcon();
            Spinner = new CalratecIntSpinner
            {
                Min = 1, 
                Max = 99, 
                Value = amount.Amount,
                VerticalAlignment = VerticalAlignment.Center,
                AllowPlayerInput = true
            };

            holder.SetChild(icon);

            // Only Resource and Item are handled. Any other type throws while the row is built,
            // which aborts UpdateData part way.
            switch (amount.Type)
            {
                case ItemType.Resource:
                {
                    var resourceData = ConstructionResourcesDataBase.GetConstructionResourceOrMissing(amount.DataId);
                    holder.GetTooltipContent = () => CandideTooltipHelper.BuildResourceTooltip(resourceData);
                    icon.Icon = resourceData.Icon;
                    break;
                }
                case ItemType.Item:
                {
                    var itemData = ItemDataBase.GetItemDataOrMissing(amount.DataId);
                    holder.GetTooltipContent = () => CandideTooltipHelper.BuildItemTooltipContent(itemData);
                    icon.Icon = itemData.Icon;
                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException();
            }

            AddChild(holder);
            AddChild(Spinner);
            AddChild(new CandideIconButton("ui:no")
            {
                Margin = new CandideThickness(6, 0, 0, 0),
                OnClickAction = () => { onRemove.Invoke(amount.DataId); }
            });
        }
    }
}
