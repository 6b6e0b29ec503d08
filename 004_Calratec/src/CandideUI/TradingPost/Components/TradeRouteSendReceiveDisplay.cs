/*
 * Shows per-unit trade amounts, each multiplied by a unit count, as a grid of item holders with
 * five per row. UpdateData reuses the existing holders when their number and key order match the
 * dictionary, refreshing only the amounts. Otherwise it clears the grid and rebuilds it.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Containers;
using Microsoft.Xna.Framework;
using Shared.Models.Items;

namespace Calratec.CandideUI.TradingPost.Components;

public class TradeRouteSendReceiveDisplay : CandideVerticalStackPanel
{
    /// <summary>
    /// Wraps the grid: index i goes to column i % 5 and row i / 5, so index 7 lands in column 2 of
    /// row 1.
    /// </summary>
    private const int MaxColumns = 5;
    private readonly CandideGrid _grid = new()
    {
        HorizontalAlignment = HorizontalAlignment.Center,
        Padding = new CandideThickness(6, 12, 6, 12)
    };

    public TradeRouteSendReceiveDisplay()
    {
        DefaultColumnProportion = Proportion.Fill;
        AddChild(_grid);
    }

    public void UpdateData(Dictionary<string, ItemTradeRouteUserAmount> receiveAmounts, int units)
    {
        // The in-place path needs a non-empty grid and dictionary of equal size. An empty
        // dictionary therefore always takes the rebuild path, which just clears the grid.
        var needsFullRebuild = true;
        if (_grid.ChildrenCount != 0 && receiveAmounts.Count != 0 && _grid.ChildrenCount == receiveAmounts.Count)
        {
            needsFullRebuild = false;
            var childIndex = 0;
            foreach (var (key, value) in receiveAmounts)
            {
                // Each child must be an ItemSearchControlHolder whose Tag matches the key at the
                // same enumeration position. A mismatch part-way through triggers a rebuild, which
                // discards the holders already updated.
                if (_grid.GetChild(childIndex) is not ItemSearchControlHolder childDisplay || childDisplay.Tag != key)
                {
                    needsFullRebuild = true;
                    break;
                }
                switch (value.Type)
                {
                    case ItemType.Resource:
                        // Amounts are per unit: 4 per unit with 3 units shows 12.
                        childDisplay.SetData(new ResourceAmount(value.DataId, value.Amount * units));
                        break;
                    case ItemType.Item:
                        childDisplay.SetData(new ItemAmount(value.DataId, value.Amount * units));
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                childIndex++;
            }
        }

        if (!needsFullRebuild)
            return;

        // Children are added in dictionary enumeration order with their key as Tag; the in-place
        // check above relies on that order.
        _grid.ClearChildren();
        var childIndex2 = 0;
        foreach (var (key, value) in receiveAmounts)
        {
            var ui = new ItemSearchControlHolder
            {
                GridColumn = childIndex2 % MaxColumns,
                GridRow = childIndex2 / MaxColumns,
                Tag = key,
            };
            switch (value.Type)
            {
                case ItemType.Resource:
                    ui.SetData(new ResourceAmount(value.DataId, value.Amount * units));
                    break;
                case ItemType.Item:
                    ui.SetData(new ItemAmount(value.DataId, value.Amount * units));
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            _grid.AddChild(ui);
            childIndex2++;
        }
    }
}
