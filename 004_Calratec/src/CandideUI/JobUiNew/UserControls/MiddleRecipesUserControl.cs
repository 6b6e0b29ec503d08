/*
 * Builds the recipe column of the job window: a search bar (only without a controller), a row of
 * filter toggle buttons, the recipe list, a separator and the recipe details. List items are kept
 * in a dictionary keyed by recipe id and brought in line with the job's recipe state step by step.
 * Stale entries are removed and new ones added, and the rest are shown or hidden by the active
 * filter and the search text. Item text colour marks availability: the citizen's level meets the
 * requirement and the order is affordable. The filter buttons behave as a radio group, and
 * controller window navigation also cycles through them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Helpers;
using Calratec.CandideUI.JobUiNew.Components;
using Calratec.CandideUI.JobUiNew.State;
using Calratec.CandideUI.JobUiNew.UserControls.SubControls;
using Calratec.CandideUI.Tooltip;
using Calratec.CandideUI.UserControls;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models.Citizens;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Models.Jobs;
using Calratec.Graphics;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Data;
using Shared.Data.DataModels;
using Shared.Text;
using StringExtensions = Shared.Text.StringExtensions;

namespace Calratec.CandideUI.JobUiNew.UserControls;

public class MiddleRecipesUserControl : CandidePanel
{
    private readonly CandideGrid _tagButtonsGrid;
    private readonly CandideListView _recipeList;
    private readonly RecipeDetailsUserControl _recipeDetailsView;
    /// <summary>
    /// Id of the selected recipe, or null; compared with item Tags and with the dictionary keys.
    /// </summary>
    public string? SelectedRecipe = null;
    private readonly SearchBar _searchBar;
    /// <summary>
    /// Maps each recipe id to its list item so each pass can add, remove or restyle items without
    /// rebuilding the list.
    /// </summary>
    private readonly Dictionary<string, CandideRecipeListItem> _listItems = new();
    /// <summary>
    /// Starts as the helper's all-pass filter, which need not be one of the state's filters.
    /// </summary>
    private WorkRecipeFilter _activeFilter = WorkRecipeFilterHelper.AllPassFilter;
    /// <summary>
    /// -1 until OnRecipesChanged reads a real level. SetInventoryState passes this value unchanged
    /// to CheckRecipeAvailability.
    /// </summary>
    private int _lastCitizenJobLevel = -1;

    public MiddleRecipesUserControl()
    {
        VerticalAlignment = VerticalAlignment.Stretch;

        // Rows: search bar, filter buttons, list (the only Fill row), separator, details panel.
        CandideGrid candideGrid = new CandideGrid
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            DefaultColumnProportion = Proportion.Fill,
            VerticalAlignment = VerticalAlignment.Stretch,
            RowsProportions = { Proportion.Auto, Proportion.Auto, Proportion.Fill, Proportion.Auto, Proportion.Auto }
        };

        _searchBar = new SearchBar
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            GridRow = 0
        };
        _searchBar.SearchUpdated += SearchBarOnSearchUpdated;

        _tagButtonsGrid = new CandideGrid
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            GridRow = 1,
            RejectsFocus = true
        };
        _recipeList = new CandideListView
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            GridRow = 2,
            VerticalAlignment = VerticalAlignment.Stretch,
            Width = 207,
            Background = Color.Black
        };
        _recipeList.SelectedChanged += RecipeListOnSelectedChanged;

        _recipeDetailsView = new RecipeDetailsUserControl(this)
        {
            GridRow = 4,
            HorizontalAlignment = HorizontalAlignment.Stretch
        };
        
        CandidePanel candidePanel = new CandidePanel
        {
            GridRow = 4
        };
        candidePanel.AddChild(_recipeDetailsView);

        // With a controller the search bar is not added, and the details panel refuses focus until
        // a recipe item is clicked.
        if (CandideUiSystem.ControllerEnabled)
        {
            _recipeDetailsView.RejectsFocus = true;
        }
        else
        {
            candideGrid.AddChild(_searchBar);
        }

        candideGrid.AddChild(_tagButtonsGrid);
        candideGrid.AddChild(_recipeList);

        candideGrid.AddChild(new CandideHorizontalSeparator()
        {
            GridRow = 3,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Margin = new CandideThickness(0, 0, 0, 4)
        });

        candideGrid.AddChild(candidePanel);
        AddChild(candideGrid);

        candidePanel.OnControllerNavigatedLeft = () => true;
        candidePanel.OnControllerNavigatedUp = () => true;
        candidePanel.OnControllerNavigatedRight = () => true;
        candidePanel.OnControllerNavigatedDown = () => true;
        _recipeList.OnControllerNavigatedDown = () => true;
    }

    private void SearchBarOnSearchUpdated(object? sender, ValueChangedEventArgs<string?> e)
    {
        OnRecipesChanged();
    }

    public void SetInventoryState(JobInventoryStorageState? inventoryStorageState, JobResourceStorageState? resourceStorageState, JobPlayerInventoryState? playerInventoryState)
    {
        // Recolours every listed recipe against the new inventories using the last known citizen
        // level; names missing from the database keep their colour.
        foreach ((string recipeName, CandideRecipeListItem item) in _listItems)
        {
            if (WorkRecipeDataBase.GetRecipeOrNull(recipeName) is { } recipe)
            {
                item.TextColor = CheckRecipeAvailability(recipe, _lastCitizenJobLevel)
                    ? StyleHelper.TextNormalColor
                    : StyleHelper.TextDisabledColor;
            }
        }

        _recipeDetailsView.SetInventoryState(inventoryStorageState, resourceStorageState, playerInventoryState);
    }


    /// <summary>
    /// A null state hides the whole column. The first non-null state creates the filter buttons;
    /// later states reuse them because the grid then has children.
    /// </summary>
    public void SetRecipesState(JobRecipesState? recipesState)
    {
        if (recipesState == null)
        {
            Visible = false;
            return;
        }

        Visible = true;
        
        if (_tagButtonsGrid.ChildrenCount == 0)
        {
            for (int filterIndex = 0; filterIndex < recipesState.Filters.Length; filterIndex++)
            {
                var filter = recipesState.Filters[filterIndex];
                // One button per filter, in filter order across the columns; the first starts
                // toggled on.
                var btn = new CandideToggleButton()
                {
                    GridColumn = filterIndex,
                    IsToggled = filterIndex == 0,
                    LockWhenToggledOn = true,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Padding = new CandideThickness(1, 1, 1, 2),
                    GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left,
                    GetTooltipContent = () => new List<CandideUiElement>()
                    {
                        new CandideTextLabel
                        {
                            StringId = filter.Name
                        }
                    },
                };
                var icon = new CandideIcon(IconFlag.Default)
                {
                    Icon = filter.IconId,
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                btn.SetChild(icon);
                // Radio behaviour: turning one button on turns every other child off. The cast
                // assumes all grid children are toggle buttons. Re-toggling the active filter
                // skips the sound and the rebuild.
                btn.ToggledOn += (_, _) =>
                {
                    foreach (CandideUiElement element in _tagButtonsGrid.ChildrenEnumerable)
                    {
                        if (element != btn)
                        {
                            ((CandideToggleButton)element).IsToggled = false;
                        }
                    }

                    if (_activeFilter == filter)
                    {
                        return;
                    }

                    SoundPlayer.PlayEventOneShot("event:/interface/navigate");
                    _activeFilter = filter;
                    OnRecipesChanged();
                };
                _tagButtonsGrid.AddChild(btn);
            }
        }
        
        // Runs on every non-null state, not only when the buttons are first created.
        OnRecipesChanged();
    }

    private void OnRecipesChanged()
    {
        // Returns without touching the list when there is no recipe state, the job is not active,
        // it has no citizen, or the citizen is not active.
        if (JobUiContext.State!.RecipesState == null)
        {
            return;
        }

        JobDisplayState? uiState = JobUiContext.State;
        if (!GameState.ActiveJobs.TryGetValue(uiState.JobId, out Job? job))
        {
            return;
        }
        if (job.Model.CitizenId == null)
        {
            return;
        }
        if (!GameState.TryGetActiveCitizen(job.Model.CitizenId.Value, out Citizen? citizen))
        {
            return;
        }
        int newCitizenLevel = citizen.Model.GetCurrentJobLevel();

        // Changes are collected into three sets first because _listItems cannot be modified while
        // its keys are enumerated.
        var recipeData = uiState.RecipesState.Recipes;
        HashSet<string> recipesToRemove = new();
        HashSet<string> recipesToHide = new();
        HashSet<string> recipesToAdd = new();

        foreach (string recipeName in _listItems.Keys)
        {
            if (!recipeData.TryGetValue(recipeName, out WorkRecipeModel? recipe))
            {
                recipesToRemove.Add(recipeName);
                continue;
            }
            // An item is hidden if it fails the active filter or its translated name does not
            // match the search text.
            if (!_activeFilter.SatisfiesFilter(recipe) || !_searchBar.MatchesText(recipe.GetName().GetTranslation()))
            {
                recipesToHide.Add(recipeName);
            }
        }
        
        foreach (string listedRecipe in recipeData.Keys)
        {
            if (!_listItems.ContainsKey(listedRecipe))
            {
                recipesToAdd.Add(listedRecipe);
            }
        }

        foreach (string recipeToRemove in recipesToRemove)
        {
            _recipeList.RemoveItem(_listItems[recipeToRemove]);
            _listItems.Remove(recipeToRemove);
        }

        // Colours are recomputed here only when the level changed since the last pass. For
        // example, going from level 2 to 3 recolours every item, so a recipe needing level 3 turns
        // normal if it is also affordable.
        foreach ((string recipeName, CandideRecipeListItem recipeListItem) in _listItems)
        {
            recipeListItem.Visible = !recipesToHide.Contains(recipeName);
            if (newCitizenLevel != _lastCitizenJobLevel)
            {
                recipeListItem.TextColor = CheckRecipeAvailability(recipeData[recipeName], newCitizenLevel)
                    ? StyleHelper.TextNormalColor
                    : StyleHelper.TextDisabledColor;
            }
        }
        
        foreach (string recipeName in recipesToAdd)
        {
            WorkRecipeModel recipe = recipeData[recipeName];
            // A level badge is only added for requirements above 1. A new item starts toggled if
            // it is the current selection.
            CandideRecipeListItem recipeListItem = new CandideRecipeListItem(recipe.GetIcon(), IconFlag.Huge, 162)
            {
                Text = recipe.GetName().GetTranslation(),
                Tag = recipe.Id,
                GetTooltipContent = () => CandideTooltipHelper.BuildWorkRecipeOutputTooltip(recipe.Description, recipe.Output),
                GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left,
                TextColor = CheckRecipeAvailability(recipe, newCitizenLevel)
                    ? StyleHelper.TextNormalColor
                    : StyleHelper.TextDisabledColor,
                ExtraIcon = recipe.LevelRequirement > 1 ? $"numeral:{recipe.LevelRequirement}" : null,
                IsToggled = recipe.Id == SelectedRecipe,
                Visible = !recipesToHide.Contains(recipeName)
            };
            // A stack-count label goes in the bottom-right of a 24×24 panel only when the recipe
            // yields more than one item.
            if (recipe.Output.Amount > 1)
            {
                CandidePanel stackPanel = new CandidePanel
                {
                    Width = 24,
                    Height = 24
                };
                stackPanel.AddChild(new CandideTextLabel
                {
                    TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Right,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    Text = recipe.Output.Amount.ToString(),
                    TextStyle = CandideTextStyle.ItemStackText
                });
                recipeListItem.MainPanel.AddChild(stackPanel);
            }

            // The click only moves controller focus into the details panel; the selection itself
            // arrives through the list's SelectedChanged event.
            recipeListItem.Clicked += (_, _) =>
            {
                if (CandideUiSystem.ControllerEnabled)
                {
                    _recipeDetailsView.RejectsFocus = false;
                    _recipeDetailsView.OrderPanel.GetFirstChild()?.RequestFocus();
                }
            };

            _recipeList.AddItem(recipeListItem);
            _listItems.Add(recipe.Id, recipeListItem);
        }

        // If the selected recipe was removed, the selection is cleared and the details panel is
        // told.
        if (SelectedRecipe != null && recipesToRemove.Contains(SelectedRecipe))
        {
            SelectedRecipe = null;
            _recipeDetailsView.SelectedRecipeChanged(SelectedRecipe);
        }

        // Stored last so the next pass can tell whether colours need recomputing.
        _lastCitizenJobLevel = newCitizenLevel;
    }

    /// <summary>
    /// Returns false if the job is not active or the level is below the requirement. Otherwise
    /// CanAffordWorkOrder decides, given the player inventory (null when there is no player
    /// inventory state or the lookup fails) and the stored states, which are assumed non-null.
    /// </summary>
    private bool CheckRecipeAvailability(WorkRecipeModel recipe, int newCitizenLevel)
    {
        if (!GameState.ActiveJobs.TryGetValue(JobUiContext.State!.JobId, out Job? job))
        {
            return false;
        }
        if (newCitizenLevel < recipe.LevelRequirement)
        {
            return false;
        }

        SimpleInventory? playerInventory = null;
        if (JobUiContext.State.PlayerInventoryState != null)
        {
            GameState.TryGetActiveInventory(JobUiContext.State.PlayerInventoryState.InventoryId, out playerInventory);
        }

        return JobsController.CanAffordWorkOrder(
            recipe,
            playerInventory, 
            JobUiContext.State.InventoryStorageState!, 
            JobUiContext.State.OrdersState!, 
            JobUiContext.State.ResourceStorageState!
        );
    }

    /// <summary>
    /// A null selection clears the selection. A tagged item notifies the details panel only if its
    /// tag differs from the current one. Afterwards every item is silently set toggled or not, so
    /// only the item keyed by SelectedRecipe stays on.
    /// </summary>
    private void RecipeListOnSelectedChanged(object? sender, CandideUiElement? e)
    {
        if (e == null)
        {
            SelectedRecipe = null;
            _recipeDetailsView.SelectedRecipeChanged(null);
        }
        else
        {
            string? recipeTag = e.Tag;
            if (recipeTag != null && SelectedRecipe != recipeTag)
            {
                SelectedRecipe = recipeTag;
                _recipeDetailsView.SelectedRecipeChanged(SelectedRecipe);
            }
        }

        foreach ((string name, CandideRecipeListItem listItem) in _listItems)
        {
            listItem.SetToggleSilent(name == SelectedRecipe);
        }
    }

    /// <summary>
    /// Finds the active filter's index and steps one forward or back with wrap-around. With 4
    /// filters and index 0, going back gives (0+3)%4 = 3, the last one. If the active filter is not
    /// in the array, the index starts at 4, so forward gives 5%4 = 1 and back gives 7%4 = 3.
    /// </summary>
    public override bool OnControllerNextWindowNavigation(bool forward)
    {
        if (JobUiContext.State!.RecipesState == null)
        {
            return false;
        }

        WorkRecipeFilter[] arr = JobUiContext.State!.RecipesState.Filters;
        int activeIndex = 0;
        foreach (WorkRecipeFilter filter in arr)
        {
            if (_activeFilter == filter)
            {
                break;
            }

            activeIndex++;
        }

        if (forward)
        {
            activeIndex++;
        }
        else
        {
            activeIndex += arr.Length - 1;
        }

        activeIndex %= arr.Length;

        // Returns true only if the child at that index is a toggle button, which is then turned
        // on.
        if (_tagButtonsGrid.GetChild(activeIndex) is CandideToggleButton btn)
        {
            btn.IsToggled = true;
            return true;
        }

        return false;
    }

    /// <summary>
    /// If the details panel holds focus, it is locked again and focus goes back to the recipe list;
    /// otherwise the base handler runs.
    /// </summary>
    public override bool OnUiClosePressed()
    {
        if (_recipeDetailsView.GetFocusable() == ControllerUiInputSystem.FocusedElement)
        {
            _recipeDetailsView.RejectsFocus = true;
            _recipeList.RequestFocus();
            return true;
        }

        return base.OnUiClosePressed();
    }
}
