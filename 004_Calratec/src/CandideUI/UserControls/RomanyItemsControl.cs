/*
 * Provides a searchable grid of all known items in which clicking a cell asks the inventory
 * service to add that item. Typing restarts a 0.1 second timer, and when Update lets it run out,
 * UpdateGrid filters the item database by id or translated name. RomanyItemsHolderGridScrollView
 * then lays the matches out in six columns and pads the last row. The last search is kept in a
 * static field when the control is dismounted and is reapplied by OnShow, so it survives between
 * openings. Each RomanyItemsHolder shows an item's icon and tier colour. A primary click asks for
 * one item, and a secondary click asks for a full stack.
 */
using DorleZa.Shared.Graphics;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Input;
using Calratec.CandideUI.Tooltip;
using Calratec.Graphics;
using Calratec.GameModels;
using Calratec.GameModels.Services;
using Calratec.Input;
using DorleZa.Shared.Helpers;
using Shared.Data;
using Shared.Models.Construction;
using Shared.Models.Items;
using Shared.Text;

namespace Calratec.CandideUI.UserControls;

public class RomanyItemsControl : CandidePanel
{
    private readonly CandideIconButton _searchButton;
    public readonly CandideTextInputBox SearchTextInput;
    /// <summary>
    /// Static, so every instance shares it: the last search is written here on dismount and
    /// restored by the next control that is built or shown.
    /// </summary>
    private static string _storedSearchText;
    public readonly RomanyItemsHolderGridScrollView Grid = new();
    private CalratecHorizontalStackPanel _craftBtnPanel;
    private CandideIconLabel _recipeName;
    /// <summary>
    /// Seconds left before a pending search runs. Each keystroke resets it, so fast typing triggers
    /// only one search after the pause.
    /// </summary>
    private float _searchTimer;
    /// <summary>
    /// Starts null, which OnShow uses to tell that no search has run yet.
    /// </summary>
    private string _lastSearch;

    public RomanyItemsControl()
    {
        var grid = new CandideGrid
        {
            RowsProportions =
            {
                Proportion.Auto,
                Proportion.Auto, 
                Proportion.Auto, 
                Proportion.Auto
            }
        };

        grid.AddChild(Grid);

        grid.AddChild(new CandideHorizontalSeparator
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Margin = new CandideThickness(0, 4, 0,
                5),
            GridRow = 1,
            DecorationType = HorizontalDecorationType.None
        });

        _recipeName = new CandideIconLabel(IconFlag.XSmall)
        {
            Visible = false,
            GridRow = 2
        };

        _searchButton = new CandideIconButton("magnifying_glass", IconFlag.XSmall)
        {
            Padding = new CandideThickness(2, 2, 2, 2),
            Margin = new CandideThickness(0, 0),
            HorizontalAlignment = HorizontalAlignment.Right,
        };

        SearchTextInput = new CandideTextInputBox
        {
            Width = 112+40,
            Padding = new CandideThickness(6, 4, 0, 4),
            Margin = new CandideThickness(2, 0),
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Center,
            Background = ColorPaletteHelper.BlackBlue,
            Text = _storedSearchText ?? string.Empty   
        };

        // Only the timer is reset here, and the search itself runs later from Update.
        SearchTextInput.TextChanged += (_, _) =>
        {
            _searchTimer = 0.1f;
        };

        grid.AddChild(_recipeName);
       
        _craftBtnPanel = new CalratecHorizontalStackPanel
        {
            Visible = true,
            GridRow = 4
        };
        _craftBtnPanel.AddChild(SearchTextInput);
        _craftBtnPanel.AddChild(_searchButton);
        
        grid.AddChild(_craftBtnPanel);

        AddChild(grid);
    }

    public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
    {
        base.Update(gameTime);
        if (_searchTimer > 0)
        {
            // The search runs once, on the frame where the timer crosses zero, with the text the
            // box holds at that moment.
            _searchTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (_searchTimer <= 0)
            {
                UpdateGrid(SearchTextInput.Text);
            }
        }
        
    }

    public void UpdateGrid(string text)
    {
        // Repeating the same text skips the database scan and keeps the current cells.
        if (text == _lastSearch)
        {
            return;
        }
        _lastSearch = text;
        // An empty string is contained in every string, so an empty search lists every item, and
        // the match ignores case on both the id and the translated name.
        var foundItems = ItemDataBase.DataMap.Values.Where(data => data.Id.Contains(text, StringComparison.OrdinalIgnoreCase) || data.Name.GetTranslation().Contains(text, StringComparison.OrdinalIgnoreCase)).ToList();
        Grid.SetItems(foundItems);
        // No match colours the search text as a warning, and any match restores the normal colour.
        if (foundItems.Count == 0)
        {
            SearchTextInput.TextColor = StyleHelper.TextWarningColor;
            return;
        }
        SearchTextInput.TextColor = StyleHelper.TextNormalColor;
    }
    
    /// <summary>
    /// If a stored search exists it is reapplied, which does nothing when it equals the last
    /// search. Otherwise the full list is loaded only the first time.
    /// </summary>
    public void OnShow()
    {
        if (_storedSearchText != null)
        {
            UpdateGrid(_storedSearchText);
        }
        else
        {
            if (_lastSearch == null)
            {
                UpdateGrid(string.Empty);    
            }
        }
    }
    
    protected override void OnMount()
    {
        // Subscribed on mount and removed on dismount, so the static handler does not keep calling
        // a control that is no longer mounted.
        CandideExtendedInteractionsHandler.DraggedContentChanged += CandideExtendedInteractionsHandlerOnDraggedContentChanged;
        base.OnMount();
    }

    private void CandideExtendedInteractionsHandlerOnDraggedContentChanged(object sender, ICandideDraggableHolderContent e)
    {
        // Reacts only when the dragged content is cleared to null, and then fires the primary UI
        // key press.
        if (e is not RomanyItemsHolder && e == null)
        {
            Keybinds.UiPrimary.Pressed();
        }
    }

    protected override void OnDismount()
    {
        // Stores the last search that actually ran, not whatever text is still in the box.
        _storedSearchText = _lastSearch;
        CandideExtendedInteractionsHandler.DraggedContentChanged -= CandideExtendedInteractionsHandlerOnDraggedContentChanged;
        base.OnDismount();
    }
}

public class RomanyItemsHolderGridScrollView : CandidePanel
{
    private const int GridColumnCount = 6;
    
    public readonly CandideGrid Grid = new();
    private int _rowCount = 0;
    private List<ItemData> _items;

    public void SetItems(List<ItemData> itemList)
    {
        // Rows are rounded up: 13 items gives 13 / 6 = 2, plus 1 for the remainder, so 3 rows.
        _rowCount = itemList.Count / GridColumnCount;
        if (itemList.Count % GridColumnCount != 0)
        {
            _rowCount++;
        }
        _items = itemList;
        // Rebuilds the cells right away from the new list.
        InvalidateRecipes();
    }

    public RomanyItemsHolderGridScrollView()
    {
        var scrollViewer = new CandideVerticalScrollViewer
        {
            Height = 180,
            VerticalScrollBackground = Microsoft.Xna.Framework.Color.Black,
        };
        scrollViewer.SetChild(Grid);
        AddChild(scrollViewer);
    }

    public void InvalidateRecipes()
    {
        Grid.ClearChildren();
        // Before the first SetItems call there is no list, so the grid is left empty.
        if (_items == null)
        {
            return;
        }
        var index = 0;
        foreach (var item in _items)
        {
            var holder = new RomanyItemsHolder
            {
                GridColumn = index % GridColumnCount,
                GridRow = index / GridColumnCount,
                Margin = new CandideThickness(1),
                ItemData = item,
                AcceptsPickup = false,
                SpecialActive = false
            };
            Grid.AddChild(holder);
            index++;
        }

        // Fills the rest of the last row with empty cells: 13 items in 3 rows of 6 adds 5 fillers,
        // at positions 13 to 17.
        for (; index < GridColumnCount * _rowCount; index++)
        {
            Grid.AddChild(new CandideItemRecipe
            {
                GridColumn = index % GridColumnCount,
                GridRow = index / GridColumnCount,
                Margin = new CandideThickness(1)
            });
        }
    }
}


public class RomanyItemsHolder : CandideHolderBase
{
    public override CandideHolderType Type => CandideHolderType.Undefined;

    private CandideIcon _icon;
    private CandideTextLabel _label;
    private ItemData _itemData;
    public ItemData ItemData
    {
        get => _itemData;
        set
        {
            if (value == _itemData)
            {
                return;
            }
            _itemData = value;
            // Refreshes the icon, tooltip and style whenever a different item is assigned.
            Update();
        }
    }
    
    public RomanyItemsHolder() : base()
    {
        AcceptsPickup = false;
        _icon = new CandideIcon(IconFlag.XSmall);
        // The inner panel matches the extra-small icon size so the icon and its label overlay
        // share one cell.
        var successIconSizeForFlags = CandideIcon.GetIconSizeForFlags(IconFlag.XSmall);
        var successContainer = new CandidePanel
        {
            Width = (int) successIconSizeForFlags.X,
            Height = (int) successIconSizeForFlags.Y,
            Padding = new CandideThickness(2)
        };
        _label = new CandideTextLabel
        {
            TextStyle = CandideTextStyle.ItemStackText,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Bottom,
            Padding = new CandideThickness(0, 0, 0, -2),
            ShadowColor = Microsoft.Xna.Framework.Color.Transparent
        };
        successContainer.AddChild(_icon);
        successContainer.AddChild(_label);
        SetChild(successContainer);
    }

    public override ICandideDraggableHolderContent GetPickupContent()
    {
        // Nothing can be dragged out of this cell.
        return null;
    }

    public override void OnMousePrimaryDown()
    {
        base.OnMousePrimaryDown();
        if (_itemData == null)
        {
            return;
        }
        // A primary click asks for one of the item.
        SimpleInventoryService.SendAddItemCheat(_itemData.Id, 1);
    }
    
    public override void OnMouseLeave()
    {
        base.OnMouseLeave();
    }

    public override void OnMouseFullClick()
    {
        base.OnMouseFullClick();
    }

    public override void OnMouseSecondaryDown()
    {
        base.OnMouseSecondaryDown();
        if (_itemData == null)
        {
            return;
        }
        // A secondary click asks for the item's maximum stack size.
        SimpleInventoryService.SendAddItemCheat(_itemData.Id, _itemData.MaxStackSize);
    }

    public void Update()
    {
        // A cell without an item is reset to no icon, no tooltip and the gray style.
        if (_itemData == null)
        {
            _icon.Icon = null;
            _label.Text = "";
            GetTooltipContent = null;
            HolderStyle = HolderStyle.Gray;
            return;
        }
        
        _icon.Icon = _itemData.Icon;
        _label.Text = "";
        GetTooltipContent = () => CandideTooltipHelper.BuildItemTooltipContent(_itemData);

        // Tiers 2 to 6 each get their own colour, and any other tier, including 1 or 0, falls back
        // to silver.
        HolderStyle = _itemData.Tier switch
        {
            2 => HolderStyle.Green,
            3 => HolderStyle.Blue,
            4 => HolderStyle.Orange,
            5 => HolderStyle.Red,
            6 => HolderStyle.Gold,
            _ => HolderStyle.Silver
        };
    }

    public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
    {
        base.Update(gameTime);
    }
}
