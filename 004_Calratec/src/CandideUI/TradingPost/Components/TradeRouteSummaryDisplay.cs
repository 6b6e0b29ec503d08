/*
 * Shows an optional heading with a town name and a fixed-height scrollable grid of resource and
 * item entries. Each UpdateData call rebuilds the grid from per-unit amounts multiplied by a unit
 * count, placing five entries per row.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Shared.Models.Items;

namespace Calratec.CandideUI.TradingPost.Components
{
    public class TradeRouteSummaryDisplay : CandideVerticalStackPanel
    {
        private const int MaxColumns = 5;
        private readonly CandideGrid _receiveGrid = new CandideGrid
            { HorizontalAlignment = HorizontalAlignment.Center, Padding = new CandideThickness(6, 12, 6, 12) };
        
        /// <summary>
        /// skipHeader drops the heading. Otherwise isReserving picks between the reserves and
        /// will-receive wording, both appended to the town name.
        /// </summary>
        public TradeRouteSummaryDisplay(string townName, bool skipHeader = false, bool isReserving = false)
        {
            this.DefaultColumnProportion = Proportion.Fill;
            
            if (!skipHeader)
            {
                if (isReserving)
                {
                    AddChild(new TranslationCenteredTextLayout()
                    {
                        Text =  townName + " reserves:",
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        TextAlign = TextHorizontalAlignment.Center,
                        Margin = new CandideThickness(0, 0, 0, 6)
                    });
                }
                else
                {
                    AddChild(new TranslationCenteredTextLayout()
                    {
                        Text =  townName + " will receive:",
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        TextAlign = TextHorizontalAlignment.Center,
                        Margin = new CandideThickness(0, 0, 0, 6)
                    });
                }
            }
            
            
            // The scroll viewer stays 80 high, so extra rows scroll instead of growing the panel.
            const int height = 80;
            var scrollViewer = new CandideVerticalScrollViewer
            {
                Height = height, 
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Background = Color.Black
            };
            scrollViewer.SetChild(_receiveGrid);

            AddChild(scrollViewer);
        }
        
        /// <summary>
        /// Clears first so old entries never remain, and with units 0 the grid stays empty. Entries
        /// fill row by row: the seventh, with counter 6, lands in column 1 of row 1. Amounts are
        /// scaled, so 3 per unit over 4 units shows 12.
        /// </summary>
        public void UpdateData(Dictionary<string, ItemTradeRouteUserAmount> receiveAmounts, int units)
        {
            _receiveGrid.ClearChildren();
            if (units == 0)
            {
                return;
            }

            int counter = 0;
            foreach (var (_, amount) in receiveAmounts)
            {
                var resourceAmount = amount;
                var gridSearch = new ItemSearchControlHolder
                {
                    GridColumn = counter % MaxColumns,
                    GridRow = counter / MaxColumns,
                };
                switch (resourceAmount.Type)
                {
                    case ItemType.Resource:
                        gridSearch.SetData(new ResourceAmount(amount.DataId, amount.Amount * units));
                        break;
                    case ItemType.Item:
                        gridSearch.SetData(new ItemAmount(amount.DataId, amount.Amount * units));
                        break;
                    // Any type other than resource or item throws, leaving the grid partly filled.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                _receiveGrid.AddChild(gridSearch);
                counter++;
            }
        }
    }
}
