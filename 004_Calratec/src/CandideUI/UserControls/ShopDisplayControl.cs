/*
 * Shows the items of one or more shops as clickable slots in a grid, with a line below that
 * previews the coin value of whatever is being dragged. SetShops syncs the Shops dictionary with a
 * list of shop ids, loads each new shop from the database, ends the loading state and calls
 * InvalidateSlots. InvalidateSlots rebuilds one slot per item of every shop, then pads with empty
 * slots. A right click on a slot runs a set of checks and then asks ShopManager to buy the item
 * into the local player's inventory. Each frame, Update picks a cost or sell label and amount from
 * the type of the dragged content.
 */
using DorleZa.Shared.Helpers;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Components.Holder;
using Calratec.CalratecUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Input;
using Calratec.CandideUI.JobUiNew;
using Calratec.CandideUI.Tooltip;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Shared.Data;
using Shared.Helpers;
using Shared.Models.Items;
using Shared.Models.Shops;
using Shared.Text;

namespace Calratec.CandideUI.UserControls;

public class ShopDisplayControl : CandideUiContainerSingleItem
{
    private readonly CandideVerticalStackPanel _mainPanel;
    private readonly CandideTextLabel _moneyLabel;
    private readonly CoinsDisplay _coinsDisplay;
    private readonly CandideGrid _grid;
    private readonly CandideErrorTextWrapper _errorTextWrapper;
    /// <summary>
    /// Keyed by shop id, and its contents are what InvalidateSlots lays out.
    /// </summary>
    public readonly Dictionary<string, Shop> Shops = new();
    private int _columnCount = 6;
    private int _rowCount = 6;
    
    /// <summary>
    /// Public hooks for callers, separate from the click handlers this control attaches to each
    /// slot.
    /// </summary>
    public Func<InventoryControlOnMouseRightClickArgs, bool> OnMouseRightClickFunc;
    public Func<InventoryControlOnMouseSpecialClickArgs, bool> OnMouseSpecialClickFunc;

    public int ColumnCount
    {
        get => _columnCount;
        set
        {
            if (value == _columnCount)
            {
                return;
            }
         
            _columnCount = value;
            // A new column count moves every slot, so the grid is rebuilt.
            InvalidateSlots();
        }
    }

    public ShopDisplayControl() : base()
    {
        _grid = new CandideGrid();
        _mainPanel = new CandideVerticalStackPanel();

        var moneyGrid = new CandideGrid
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Center,
            ColumnsProportions =
            {
                Proportion.Auto,
                Proportion.Fill
            }
        };
        _moneyLabel = new CandideTextLabel
        {
            GridColumn = 0,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new CandideThickness(0, 4, 0, 0)
        };
        _coinsDisplay = new CoinsDisplay
        {
            GridColumn = 1,
            HorizontalAlignment = HorizontalAlignment.Right,
            Money = 0
        };
        moneyGrid.AddChild(_moneyLabel);
        moneyGrid.AddChild(_coinsDisplay);

        _mainPanel.AddChild(_grid);
        _mainPanel.AddChild(moneyGrid);
        _errorTextWrapper = new CandideErrorTextWrapper(_mainPanel);
        
        SetChild(_errorTextWrapper);
    }

    public void InvalidateSlots()
    {
        // A zero column count would make the modulo and division below fail.
        if (ColumnCount == 0)
        {
            return;
        }
        
        _grid.ClearChildren();
        var index = 0;

        foreach (var (_, shop) in Shops)
        {
            foreach (var itemId in shop.ItemIds)
            {
                // Slots keep their shop and item id so the click handler can check the shop and
                // make the purchase.
                var slot = new CandideItemShopSlot(shop, itemId, JobUiContext.State.JobId)
                {
                    GridColumn = index % ColumnCount,
                    GridRow = index / ColumnCount,
                    Margin = new CandideThickness(1),
                    OnMouseRightClickFunc = Shop_OnMouseRightClickFunc,
                    OnMouseSpecialClickFunc = Shop_OnMouseSpecialClickFunc,
                    GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left
                };
                
                _grid.AddChild(slot);
                index++;
            }
        }

        
        // This is the remainder, and the loop adds ColumnCount minus it: with 6 columns and 8
        // items, 4 empty slots fill the second row, and with 12 items a whole row of 6 is added.
        var emptySlotsNeeded = index % ColumnCount;
        for (int i = 0; i < (ColumnCount - emptySlotsNeeded); i++)
        {
            _grid.AddChild(new CandideEmptyShopSlot()
            {
                GridColumn = (index + i) % ColumnCount,
                GridRow = (index + i) / ColumnCount,
                Margin = new CandideThickness(1)
            });
        }
        
        InvalidateMeasure();
    }


    private bool Shop_OnMouseSpecialClickFunc(CandideItemShopSlot slot)
    {
        return false;
    }

    private bool Shop_OnMouseRightClickFunc(CandideItemShopSlot slot)
    {
        // Clicks are ignored while something is dragged or was just dropped.
        if (CandideExtendedInteractionsHandler.DraggedContent != null ||
            CandideExtendedInteractionsHandler.JustDroppedDraggedContent)
        {
            return false;
        }
            
        // The slot's shop must still be one of the shops on show.
        if (!Shops.ContainsKey(slot.Shop.Id))
        {
            return false;
        }

        if (slot.IsEmptySlot)
        {
            return false;
        }

        if (GameState.LocalPlayer.Character.Dead)
        {
            return false;
        }

        // The result of the purchase attempt is returned as the click result, using the current
        // job id and the local player's inventory.
        return ShopManager.TryBuyItem(JobUiContext.State.JobId, slot.Shop.Id, slot.ItemId,
            GameState.LocalPlayer.Character.Character.CharacterInventoryModel.InventoryId);
    }

    public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
    {
        // Checked in order: shop content shows the cost to buy it, and inventory items or split
        // stacks show their sell value. All three need a tradable item, and anything else clears
        // the line.
        if (CandideExtendedInteractionsHandler.DraggedContent is ShopCandideDraggableHolderContent
            {
                Item.Tradable: not null
            } shopContent)
        {
            _moneyLabel.Text = StringDefinitions.GetString("Buildings_Shop_Cost");
            var donateMoney =
                MoneyHelper.GetModifiedPriceValue(shopContent.Amount, shopContent.Item.Tradable.Price,
                    GameState.CalculatedWorldStats["WorldStats_VendorPriceFactor"]);
            
            _coinsDisplay.Money = donateMoney;
        }
        else if (CandideExtendedInteractionsHandler.DraggedContent is ItemCalratecDraggableHolderContent
                 {
                     ItemInstance.Data.Tradable: not null
                 } itemContent)
        {
            ulong money = ObteRa.Helpers.ItemHelper.GetModifiedPriceStack(itemContent.ItemInstance,
                GameState.CalculatedWorldStats["WorldStats_SellingFactor"]);
            
            // A zero sell value shows the no-sell-value text with zero coins instead of the sell
            // label.
            if (money == 0)
            {
                _moneyLabel.Text = StringDefinitions.GetString("Buildings_Shop_Sell_NoSellValue");
                _coinsDisplay.Money = 0;    
            }
            else
            {
                _moneyLabel.Text = StringDefinitions.GetString("Buildings_Shop_Sell");
                _coinsDisplay.Money = money;
            }
        }
        else if (CandideExtendedInteractionsHandler.DraggedContent is CandideSplitInventoryItemMockComponent
                 {
                     ItemContent.ItemInstance.Data.Tradable: not null
                 } splitMockComponent)
        {
            // For a split stack, only the split amount is priced, not the whole stack.
            ulong money = ObteRa.Helpers.ItemHelper.GetModifiedPrice(
                splitMockComponent.ItemContent.ItemInstance,
                splitMockComponent.SplitValue, GameState.CalculatedWorldStats["WorldStats_SellingFactor"]);
            
            if (money == 0)
            {
                _moneyLabel.Text = StringDefinitions.GetString("Buildings_Shop_Sell_NoSellValue");
                _coinsDisplay.Money = 0;    
            }
            else
            {
                _moneyLabel.Text = StringDefinitions.GetString("Buildings_Shop_Sell");
                _coinsDisplay.Money = money;
            }
        }
        else
        {
            _moneyLabel.Text = string.Empty;
            _coinsDisplay.Money = 0;
        }
        
        base.Update(gameTime);
    }

    public void SetShops(List<string> shopStateShops)
    {
        // A null list clears every shop and rebuilds the grid, and the loading state is left as it
        // is.
        if (shopStateShops == null)
        {
            Shops.Clear();
            InvalidateSlots();
            return;
        }
        foreach (var shopState in shopStateShops)
        {
            if (!Shops.ContainsKey(shopState))
            {
                // Only ids not already present are looked up, so existing Shop objects are kept.
                Shops[shopState] = ShopDataBase.GetShopOrMissing(shopState);
            }
        }

        // Removes shops whose ids are not in the new list.
        foreach (var (key, _) in Shops)
        {
            if (!shopStateShops.Contains(key))
            {
                Shops.Remove(key);
            }
        }
        // Ends the loading state once the shops are known, before the slots are rebuilt.
        _errorTextWrapper.FinishedLoading();
        InvalidateSlots();
    }
}
