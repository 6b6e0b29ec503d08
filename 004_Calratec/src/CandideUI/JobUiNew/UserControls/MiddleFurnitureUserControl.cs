/*
 * Builds the furniture-crafting column of the job window: a search bar (only without a
 * controller), the furniture list filling the spare height, a separator, and a recipe details
 * panel at the bottom. A selection change in the list is forwarded to the details panel. Search
 * text becomes the list's filter, and then the list is rebuilt from the last furniture state it
 * received. With a controller, the details panel refuses focus until a selection is entered, and
 * the close button hands focus back to the list.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Helpers;
using Calratec.CalratecUI.Input;
using Calratec.CandideUI.JobUiNew.Components;
using Calratec.CandideUI.JobUiNew.State;
using Calratec.CandideUI.JobUiNew.UserControls.SubControls;
using Calratec.CandideUI.UserControls;
using Calratec.GameModels;
using Calratec.GameModels.Models.Citizens;
using Calratec.GameModels.Models.Jobs;
using Calratec.Graphics;
using Calratec.PlayerMode.Furniture;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Data;
using Shared.Text;
using StringExtensions = Shared.Text.StringExtensions;
using Calratec.CalratecUI.JobUiNew.UserControls;

namespace Calratec.CandideUI.JobUiNew.UserControls;

public class MiddleFurnitureUserControl : CandidePanel
{
    public FurnitureUserControl FurnitureUserControl;
    public FurnitureRecipeDetailsUserControl RecipeDetails;
    private readonly SearchBar _searchBar;

    /// <summary>
    /// Kept so a search change can rebuild the list without a new state from outside; it stays null
    /// until SetFurnitureState is first called.
    /// </summary>
    private JobFurnitureState? _lastFurnitureState = null;

    public MiddleFurnitureUserControl()
    {
        VerticalAlignment = VerticalAlignment.Stretch;

        // Rows top to bottom: search bar, list (the only Fill row, so it takes the leftover
        // height), separator, details panel.
        CandideGrid candideGrid = new CandideGrid
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            DefaultColumnProportion = Proportion.Fill,
            VerticalAlignment = VerticalAlignment.Stretch,
            RowsProportions = { Proportion.Auto, Proportion.Fill, Proportion.Auto, Proportion.Auto }
        };

        _searchBar = new SearchBar
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            GridRow = 0
        };
        _searchBar.SearchUpdated += SearchBarOnSearchUpdated;

        FurnitureUserControl = new FurnitureUserControl(FurnitureListView.ViewStyle.Crafting, 207)
        {
            GridRow = 1,
            ToolTipGrowthDirection = Tooltip.CandideTooltipGrowthDirection.Right
        };

        FurnitureUserControl.SelectedChanged += (furnitureControl, selectedOption, canSelect) =>
        {
            // The selected option is not passed on; the details panel reads the selection from the
            // list view itself.
            RecipeDetails.SelectedFurnitureChanged(furnitureControl.FurnitureListView, canSelect);
        };
        
        FurnitureUserControl.EnterSelection += () =>
        {
            // With a controller, entering a selection unlocks the details panel and focuses the
            // first child of its order panel, if there is one.
            if (CandideUiSystem.ControllerEnabled)
            {
                RecipeDetails.RejectsFocus = false;
                RecipeDetails.OrderPanel.GetFirstChild()?.RequestFocus();
            }
        };

        candideGrid.AddChild(FurnitureUserControl);

        candideGrid.AddChild(new CandideHorizontalSeparator()
        {
            GridRow = 2,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Margin = new CandideThickness(0, 0, 0, 4)
        });
        var candidePanel = new CandidePanel
        {
            GridRow = 3
        };
        RecipeDetails = new FurnitureRecipeDetailsUserControl
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
        };
        candidePanel.AddChild(RecipeDetails);
        // With a controller the search bar is never added, so row 0 stays empty and no search
        // update can arrive.
        if (CandideUiSystem.ControllerEnabled)
        {
            RecipeDetails.RejectsFocus = true;
        }
        else
        {
            candideGrid.AddChild(_searchBar);
        }

        candideGrid.AddChild(candidePanel);
        AddChild(candideGrid);

        // Every direction handler on the details wrapper, and the down handler on the list,
        // returns true.
        candidePanel.OnControllerNavigatedLeft = () => true;
        candidePanel.OnControllerNavigatedUp = () => true;
        candidePanel.OnControllerNavigatedRight = () => true;
        candidePanel.OnControllerNavigatedDown = () => true;
        FurnitureUserControl.OnControllerNavigatedDown = () => true;
    }

    private void SearchBarOnSearchUpdated(object? sender, ValueChangedEventArgs<string?> e)
    {
        // The filter is set before the rebuild so SetUpRecipeView sees the new text; if no state
        // was stored yet, the rebuild just clears the list.
        FurnitureUserControl.FurnitureListView.FilterText = e.NewValue;
        SetFurnitureState(_lastFurnitureState);
    }

    /// <summary>
    /// A null state clears the list and stops. Otherwise the recipe view is rebuilt, and the
    /// crafting level is then set from the job's citizen.
    /// </summary>
    public void SetFurnitureState(JobFurnitureState? furnitureState)
    {
        _lastFurnitureState = furnitureState;
        if (furnitureState == null)
        {
            FurnitureUserControl.FurnitureListView.Clear();
            return;
        }

        FurnitureUserControl.FurnitureListView.SetUpRecipeView(furnitureState);
        
        // The level changes only when the job is active, has a citizen and that citizen is active;
        // otherwise CraftingLevel keeps its previous value. JobUiContext.State is assumed non-null
        // here.
        if (GameState.TryGetActiveJob(JobUiContext.State!.JobId, out Job? job) && job.Model.CitizenId is { } citizenId && 
            GameState.TryGetActiveCitizen(citizenId, out Citizen? citizen))
        {
            FurnitureUserControl.FurnitureListView.CraftingLevel = citizen.Model.GetCurrentJobLevel();
        }
    }

    public void SetInventoryState(JobInventoryStorageState? inventoryStorageState, JobResourceStorageState? resourceStorageState, JobPlayerInventoryState? playerInventoryState)
    {
        RecipeDetails.SetInventoryState(inventoryStorageState, resourceStorageState, playerInventoryState);
    }

    /// <summary>
    /// Checks run in order. A focused number spinner makes this return false without calling the
    /// base handler. If the details panel holds focus, a running craft is stopped with the cancel
    /// sound; otherwise the panel is locked and focus returns to the list. Anything else goes to
    /// the base handler.
    /// </summary>
    public override bool OnUiClosePressed()
    {
        CandideUiElement? focusable = RecipeDetails.GetFocusable();
        if (focusable is CalratecIntSpinner { HasFocus: true })
        {
            return false;
        }

        if (focusable == ControllerUiInputSystem.FocusedElement)
        {
            if (RecipeDetails.Crafting)
            {
                SoundPlayer.PlayEventOneShot("event:/interface/cancel");
                RecipeDetails.StopCrafting();
                return true;
            }

            RecipeDetails.RejectsFocus = true;
            FurnitureUserControl.RequestFocus();
            return true;
        }

        return base.OnUiClosePressed();
    }
}
