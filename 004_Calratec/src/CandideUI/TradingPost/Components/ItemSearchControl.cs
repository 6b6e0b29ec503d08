/*
 * Provides a searchable grid of tradeable resources and items. ItemSearchControl filters its fixed
 * list by SearchName as the player types, after a short delay, and passes the matches to
 * ItemSearchControlHolderGridScrollView. That view lays them out six per row and raises
 * ItemSelected when a cell is clicked. Each cell is an ItemSearchControlHolder showing an icon, an
 * amount and a tooltip, and it cannot be dragged. The last applied search text goes into a static
 * field on dismount, so the next control starts from it; callers should call OnShow after adding
 * the control.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Input;
using Calratec.CandideUI.Tooltip;
using Calratec.GameModels;
using Calratec.Graphics;
using Calratec.Input;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Models.Construction;
using Shared.Models.Items;
using Shared.Text;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Calratec.CandideUI.TradingPost.Components
{
    public class ItemSearchControl : CandidePanel
    {
        /// <summary>
        /// Shared by every instance. It is written on dismount and read when a new control is built
        /// and in OnShow.
        /// </summary>
        private static string? _storedSearchText;
        private readonly CandideIconButton _searchButton;
        private readonly List<ItemTradeRouteAmount> _itemTradeRouteAmounts;
        public readonly CandideTextInputBox SearchTextInput;
        public readonly ItemSearchControlHolderGridScrollView Grid = new ItemSearchControlHolderGridScrollView();
        private CalratecHorizontalStackPanel _craftBtnPanel;
        private CandideIconLabel _recipeName;
        /// <summary>
        /// Seconds left before the typed text is applied. Zero or below means no search is pending.
        /// </summary>
        private float _searchTimer = 0;
        /// <summary>
        /// Text of the last applied filter, null until UpdateGrid first runs.
        /// </summary>
        private string? _lastSearch;

        public ItemSearchControl(List<ItemTradeRouteAmount> itemTradeRouteAmounts)
        {
            _itemTradeRouteAmounts = itemTradeRouteAmounts;
            var panel = new CandideGrid
            {
                RowsProportions = { Proportion.Auto, Proportion.Auto, Proportion.Auto, Proportion.Auto },
            };
            panel.AddChild(Grid);

            panel.AddChild(new CandideHorizontalSeparator
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new CandideThickness(0, 4, 0, 5),
                GridRow = 1,
                DecorationType = HorizontalDecorationType.None
            });

            _recipeName = new CandideIconLabel
            {
                Visible = false,
                GridRow = 2
            };
            
            _searchButton = new CandideIconButton("magnifying_glass")
            {
                Padding = new CandideThickness(2, 2, 2, 2),
                Margin = new CandideThickness(0, 0),
                HorizontalAlignment = HorizontalAlignment.Right,
            };

            SearchTextInput = new CandideTextInputBox
            {
                Width = 152,
                Padding = new CandideThickness(6, 4, 0, 4),
                Margin = new CandideThickness(2, 0),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                Background = ColorPaletteHelper.BlackBlue,
                Text = _storedSearchText ?? string.Empty,
            };
            // Each keystroke restarts the 0.1 second countdown, so fast typing runs one search
            // after the pause instead of one per character.
            SearchTextInput.TextChanged += (sender, args) =>
            {
                _searchTimer = 0.1f;
            };

            panel.AddChild(_recipeName);
            _craftBtnPanel = new CalratecHorizontalStackPanel
            {
                Visible = true,
                GridRow = 4,
            };
            _craftBtnPanel.AddChild(SearchTextInput);
            _craftBtnPanel.AddChild(_searchButton);
            panel.AddChild(_craftBtnPanel);

            AddChild(panel);

            // The grid starts unfiltered even when the box shows stored text. OnShow applies that
            // text afterwards.
            UpdateGrid(string.Empty);
        }
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // Example: with the timer at 0.1 and frames of 0.016 s, the timer reaches about 0.004
            // after six frames and -0.012 on the seventh. That triggers one UpdateGrid, and the
            // timer then stays below zero.
            if (_searchTimer > 0)
            {
                _searchTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (_searchTimer <= 0)
                {
                    UpdateGrid(SearchTextInput.Text);
                }
            }
        }

        /// <summary>
        /// Does nothing when the text equals the last applied one. An empty string matches every
        /// entry, because Contains with an empty value is true, and matching ignores case. When
        /// nothing matches, the grid is emptied and the input text turns to the warning color.
        /// </summary>
        public void UpdateGrid(string text)
        {
            if (text == _lastSearch)
                return;

            _lastSearch = text;

            var items = _itemTradeRouteAmounts.Where(data => data.SearchName.Contains(text, StringComparison.OrdinalIgnoreCase)).ToList();
            Grid.SetItems(items);

            if (items.Count == 0)
            {
                SearchTextInput.TextColor = StyleHelper.TextWarningColor;
            }
            else
            {
                SearchTextInput.TextColor = StyleHelper.TextNormalColor;
            }
        }

        /// <summary>
        /// Applies the stored text if there is one. Otherwise it shows all entries only when no
        /// search has run yet.
        /// </summary>
        public void OnShow()
        {
            if (_storedSearchText != null)
            {
                UpdateGrid(_storedSearchText);
            }
            else if (_lastSearch == null)
            {
                UpdateGrid(string.Empty);
            }
        }

        /// <summary>
        /// The event is static, so the matching unsubscribe in OnDismount keeps the handler from
        /// outliving the control.
        /// </summary>
        protected override void OnMount()
        {
            CandideExtendedInteractionsHandler.DraggedContentChanged += CandideExtendedInteractionsHandlerOnDraggedContentChanged;
            base.OnMount();
        }

        private void
            CandideExtendedInteractionsHandlerOnDraggedContentChanged(object? sender,
                ICandideDraggableHolderContent? e)
        {
            // Workaround to fix bug where player initiating drag& drop did not release the mouse
            if (e is not ItemSearchControlHolder && e == null)
            {
                Keybinds.UiPrimary.Pressed();
            }
        }

        /// <summary>
        /// Saves the last applied filter rather than the box text, so text still inside the 0.1
        /// second delay is not kept.
        /// </summary>
        protected override void OnDismount()
        {
            _storedSearchText = _lastSearch;
            CandideExtendedInteractionsHandler.DraggedContentChanged -=
                CandideExtendedInteractionsHandlerOnDraggedContentChanged;
            base.OnDismount();
        }
    }

    /// <summary>
    /// Lays out a list in a fixed six-column grid inside a 220-pixel-high vertical scroller, and
    /// fills the last row with empty cells.
    /// </summary>
    public class ItemSearchControlHolderGridScrollView : CandidePanel
    {
        private const int GridColumnCount = 6;
        public readonly CandideGrid Grid = new CandideGrid();
        private int _rowCount;
        private List<ItemTradeRouteAmount>? _items;
        /// <summary>
        /// Raised with the clicked holder as sender and the entry that holder shows.
        /// </summary>
        public event EventHandler<ItemTradeRouteAmount>? ItemSelected;

        public ItemSearchControlHolderGridScrollView()
        {
            var scrollViewer = new CandideVerticalScrollViewer
            {
                Height = 220,
                VerticalScrollBackground = Color.Black,
            };

            scrollViewer.SetChild(Grid);

            AddChild(scrollViewer);
        }

        public void SetItems(List<ItemTradeRouteAmount> itemList)
        {
            // Rows are the item count divided by six, rounded up. For example, 13 items give 2
            // full rows plus 1 for the remainder, so 3 rows.
            _rowCount = itemList.Count / GridColumnCount;
            if (itemList.Count % GridColumnCount != 0)
            {
                _rowCount++;
            }

            _items = itemList;
            InvalidateGrid();
        }

        /// <summary>
        /// Rebuilds every cell from the stored list. Before SetItems has been called it only clears
        /// the grid.
        /// </summary>
        public void InvalidateGrid()
        {
            Grid.ClearChildren();
            if (_items == null)
                return;

            var i = 0;
            // Select is deferred, so the lambda runs once per foreach step, before i++, and each
            // holder reads its own index. Item 7 lands at column 1, row 1. Materializing the
            // sequence first would give every holder i = 0.
            foreach (var component in _items.Select(itemData =>
                     {
                         var holder = new ItemSearchControlHolder
                         {
                             GridColumn = i % GridColumnCount,
                             GridRow = i / GridColumnCount,
                             Margin = new CandideThickness(1),
                             AcceptsPickup = false,
                             SpecialActive = false
                         };

                         holder.Clicked += (sender, _) => { ItemSelected?.Invoke(sender, itemData); };

                         // An unknown type throws, which stops the rebuild with only the cells
                         // added so far in the grid.
                         switch (itemData.Type)
                         {
                             case ItemType.Resource:
                             {
                                 holder.SetData(new ResourceAmount(itemData.DataId, itemData.Amount));
                                 break;
                             }
                             case ItemType.Item:
                             {
                                 holder.SetData(new ItemAmount(itemData.DataId, itemData.Amount));
                                 break;
                             }
                             default:
                                 throw new ArgumentOutOfRangeException();
                         }

                         return holder;
                     }))
            {
                Grid.AddChild(component);
                i++;
            }

            // Add child holders to fill all rows in grid
            while (i < GridColumnCount * _rowCount)
            {
                // With 13 items and 3 rows, indices 13 to 17 get five empty recipe cells, so the
                // last row also has six.
                Grid.AddChild(new CandideItemRecipe
                    { GridColumn = i % GridColumnCount, GridRow = i / GridColumnCount, Margin = new CandideThickness(1) });

                i++;
            }
        }
    }


    /// <summary>
    /// A cell that can only be clicked: AcceptsPickup is false and GetPickupContent returns null,
    /// so it offers nothing to drag.
    /// </summary>
    public class ItemSearchControlHolder : CandideHolderBase
    {
        /// <summary>
        /// Id currently shown. A SetData call with the same id returns at once, keeping the
        /// existing icon, amount and tooltip.
        /// </summary>
        private string? _dataId;
        private readonly CandideIcon _icon;
        private readonly CandideTextLabel _label;

        public override CandideHolderType Type => CandideHolderType.Undefined;

        public ItemSearchControlHolder()
        {
            AcceptsPickup = false;

            _icon = new CandideIcon();
            var iconSize = CandideIcon.GetIconSizeForFlags();
            var iconPanel = new CandidePanel
            {
                Width = (int)iconSize.X,
                Height = (int)iconSize.Y,
                Padding = new CandideThickness(2)
            };

            _label = new CandideTextLabel
            {
                TextStyle = CandideTextStyle.ItemStackText,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Bottom,
                Padding = new CandideThickness(0, 0, 0, -2),
                ShadowColor = Color.Transparent,
            };

            iconPanel.AddChild(_icon);
            iconPanel.AddChild(_label);
            SetChild(iconPanel);
        }

        public override ICandideDraggableHolderContent? GetPickupContent()
        {
            return null;
        }

        /// <summary>
        /// A null argument clears the cell to the gray empty state.
        /// </summary>
        public void SetData(ItemAmount? itemAmount)
        {
            if (itemAmount == null)
            {
                SetDataNull();
                return;
            }

            if (_dataId == itemAmount.Value.ItemId)
                return;

            var itemData = ItemDataBase.GetItemDataOrMissing(itemAmount.Value.ItemId);
            _icon.Icon = itemData.Icon;
            _label.Text = _label.Text = $"{itemAmount.Value.Amount}";
            GetTooltipContent = () => CandideTooltipHelper.BuildItemTooltipContent(itemData);
            // Tiers 2 to 6 map to their own colors. Tier 1, 0 or any other value falls back to
            // silver.
            HolderStyle = itemData.Tier switch
            {
                2 => HolderStyle.Green,
                3 => HolderStyle.Blue,
                4 => HolderStyle.Orange,
                5 => HolderStyle.Red,
                6 => HolderStyle.Gold,
                _ => HolderStyle.Silver,
            };
            _dataId = itemAmount.Value.ItemId;
        }

        /// <summary>
        /// Follows the same flow as the item overload, but it does not set HolderStyle, so a
        /// resource keeps whatever style the holder already has.
        /// </summary>
        public void SetData(ResourceAmount? resourceAmount)
        {
            if (resourceAmount == null)
            {
                SetDataNull();
                return;
            }

            if (_dataId == resourceAmount.Value.ResourceId)
                return;

            var resourceData = ConstructionResourcesDataBase.GetConstructionResourceOrMissing(resourceAmount.Value.ResourceId);
            _icon.Icon = resourceData.Icon;
            _label.Text = _label.Text = $"{resourceAmount.Value.Amount}";
            GetTooltipContent = () => CandideTooltipHelper.BuildResourceTooltip(resourceData);
            _dataId = resourceAmount.Value.ResourceId;
        }

        private void SetDataNull()
        {
            _icon.Icon = null;
            _label.Text = string.Empty;
            GetTooltipContent = null;
            HolderStyle = HolderStyle.Gray;
        }
    }
}
