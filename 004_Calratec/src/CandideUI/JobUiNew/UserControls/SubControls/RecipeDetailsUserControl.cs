/*
 * Shows the recipe chosen in the job UI: its title, output quantity, ingredient requirements, an
 * order button and an optional repeat checkbox. SelectedRecipeChanged stores the recipe id and
 * rebuilds everything from GameState and JobUiContext.State: job, citizen, building, town and
 * inventories. SetInventoryState later updates only the storage ids on the ingredient displays
 * already in the grid, without rebuilding it. Clicking the order button sends the stored recipe
 * and the repeat choice to JobUiContext.OnClientCreatedWorkOrder.
 */
namespace Calratec.CandideUI.JobUiNew.UserControls.SubControls;

using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Input;
using Calratec.CalratecUI.Input;
using Calratec.CandideUI.JobUiNew.State;
using Calratec.CandideUI.Tooltip;
using Calratec.GameModels;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Models.Jobs;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Models.Items;
using Shared.Text;

public class RecipeDetailsUserControl : CandidePanel
{
    private readonly MiddleRecipesUserControl _middleRecipesUserControl;
    /// <summary>
    /// Holds the output-amount badge inside the title. It starts hidden and is shown only for
    /// recipes that make more than one item.
    /// </summary>
    private readonly CandidePanel _quantityPanel = new() { Visible = false, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
    private readonly CandideTextLabel _quantityTextLabel = new() { TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Right, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Bottom, TextStyle = CandideTextStyle.ItemStackText };

    /// <summary>
    /// Stays null until a recipe is selected. While it is null, both the order button and
    /// SetInventoryState do nothing.
    /// </summary>
    private string? _currentRecipe;

    public readonly CandideGrid RequirementsGrid;
    private readonly CandideIconLabelButton _addButton;
    private readonly TranslationCenteredIconLabel _recipeTitle;
    private readonly CandideVerticalStackPanel _verticalStackPanel;
    private readonly CalratecCheckboxLabel _repeat;

    public readonly CandideGrid OrderPanel;

    public RecipeDetailsUserControl(MiddleRecipesUserControl middleRecipesUserControl)
    {
        HorizontalAlignment = HorizontalAlignment.Stretch;
        _middleRecipesUserControl = middleRecipesUserControl;

        // Row 0 fills with the title and requirements, and row 1 sizes to the order panel, which
        // keeps that panel at the bottom.
        var recipeDetailsGrid = new CandideGrid { RowsProportions = { Proportion.Fill, Proportion.Auto }, DefaultColumnProportion = Proportion.Fill, VerticalAlignment = VerticalAlignment.Stretch, HorizontalAlignment = HorizontalAlignment.Stretch };
        MinHeight = 138;
        
        OrderPanel = new CandideGrid { ColumnsProportions = { Proportion.Fill, Proportion.Auto }, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Bottom, Top = 2, GridRow = 1, Width = 207 };

        // Starts disabled and hidden. OnCurrentRecipeChanged decides visibility and enabled state
        // for each recipe.
        _repeat = new CalratecCheckboxLabel(CheckboxType.Medium) { GridColumn = 1, Text = StringDefinitions.GetString("Buildings_Repeat"), Label = { TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Right }, Enabled = false, Visible = false, Margin = new CandideThickness(6, 2, 4, 0), GetTooltipContent = () => [new CandideTextLabel { StringId = "Buildings_RepeatTooltip", Wrap = true }] };
        _repeat.Checkbox.OnClickedSoundEvent = "event:/interface/navigate";
        _addButton = new CandideIconLabelButton("anvil") { StringId = "Buildings_Order", HorizontalAlignment = HorizontalAlignment.Stretch, Padding = new CandideThickness(2, 6), GridColumn = 0, Enabled = false, Margin = new CandideThickness(2, 0, 2, 0), OnClickAction = () =>
        {
            if (_currentRecipe == null) return;
            var repeatableSelected = false;
            // A hidden checkbox gives the player no choice, so the recipe's default repeat setting
            // is sent instead of the checkbox state.
            if (!_repeat.Visible) repeatableSelected = WorkRecipeDataBase.GetRecipeOrMissing(_currentRecipe).DefaultRepeatableSelected;
            else repeatableSelected = _repeat.Checkbox.IsToggledOn;

            JobUiContext.OnClientCreatedWorkOrder(_currentRecipe, repeatableSelected);
        }};

        RequirementsGrid = new CandideGrid { HorizontalAlignment = HorizontalAlignment.Stretch };
        _recipeTitle = new TranslationCenteredIconLabel() { Margin = new CandideThickness { Right = 4 }};
        _quantityPanel.AddChild(_quantityTextLabel);
        
        _recipeTitle.AddChild(_quantityPanel);

        _verticalStackPanel = new CandideVerticalStackPanel();
        _verticalStackPanel.AddChild(_recipeTitle);
        _verticalStackPanel.AddChild(RequirementsGrid);
        OrderPanel.AddChild(_addButton);
        OrderPanel.AddChild(_repeat);
        recipeDetailsGrid.AddChild(_verticalStackPanel);
        recipeDetailsGrid.AddChild(OrderPanel);

        AddChild(recipeDetailsGrid);
    }

    private void OnCurrentRecipeChanged()
    {
        // Any failed lookup hides both the details and the order panel: no recipe, an inactive
        // job, no assigned citizen, an inactive citizen or a missing building. The grid and title
        // then keep their previous contents.
        if (string.IsNullOrEmpty(_currentRecipe) || !GameState.TryGetActiveJob(JobUiContext.State.JobId, out var job) || !job.Model.CitizenId.HasValue || !GameState.TryGetActiveCitizen(job.Model.CitizenId.Value, out var citizen) || !GameState.TryGetBuilding(job.Model.BuildingId, out var building))
        {
            _verticalStackPanel.Visible = false;
            OrderPanel.Visible = false;
            return;
        }

        _verticalStackPanel.Visible = true;
        OrderPanel.Visible = true;

        var recipe = WorkRecipeDataBase.GetRecipeOrMissing(_currentRecipe);

        // A citizen below the recipe's level requirement cannot order. The button is disabled and
        // relabelled, and the checkbox is disabled too.
        if (citizen.Model.GetCurrentJobLevel() < recipe.LevelRequirement)
        {
            _addButton.Enabled = false;
            _addButton.StringId = "Buildings_CitizenSkillTooLow";
            _addButton.Icon = "ui:no";

            _repeat.Enabled = false;
        }
        else
        {
            _addButton.Enabled = true;
            _addButton.StringId = "Buildings_Order";
            _addButton.Icon = "anvil";

            _repeat.Enabled = true;
        }

        // Repeat is offered only for repeatable recipes at a building in a town that has at least
        // one building of type "logistics_tent". Otherwise the checkbox is hidden.
        if(!recipe.Unrepeatable && building.Model.TownId.HasValue && GameState.TryGetTown(building.Model.TownId.Value, out var town))
        {
            if(town.Model.BuildingIds.Any(buildingId =>
            {
                if (GameState.TryGetBuilding(buildingId, out var buildingValue))
                {
                    return buildingValue.Model.BuildingTypeId == "logistics_tent";
                }
                return false;
            })) _repeat.Visible = true;
            else
                _repeat.Visible = false;
        }
        else
            _repeat.Visible = false;

        _recipeTitle.Icon = recipe.GetIcon();
        _recipeTitle.StringId = recipe.GetName();
        _recipeTitle.GetTooltipContent = () => CandideTooltipHelper.BuildWorkRecipeOutputTooltip(recipe.Description, recipe.Output);
        _recipeTitle.GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left;

        // An output of 3 shows "3" in the badge. An output of 1 hides the badge.
        if(recipe.Output.Amount > 1)
        {
            _quantityTextLabel.Text = recipe.Output.Amount.ToString();
            _quantityPanel.Visible = true;
        }
        else
        {
            _quantityPanel.Visible = false;
        }

        // Each lookup runs only if the job state has that storage, and a failed lookup leaves the
        // variable null. The displays then get null ids.
        SimpleInventory? playerInventory = null;
        SimpleInventory? inventoryStorage = null;
        InternalResourceStorage? resourceStorage = null;

        if (JobUiContext.State.PlayerInventoryState != null) GameState.TryGetActiveInventory(JobUiContext.State.PlayerInventoryState.InventoryId, out playerInventory);
        if (JobUiContext.State.InventoryStorageState != null) GameState.TryGetActiveInventory(JobUiContext.State.InventoryStorageState.InventoryId, out inventoryStorage);
        if (JobUiContext.State.ResourceStorageState != null) GameState.TryGetActiveInternalResourceStorage(JobUiContext.State.ResourceStorageState.ResourceStorageId, out resourceStorage);

        RequirementsGrid.ClearChildren();
        // One counter runs across both the item loop and the resource loop, so resources continue
        // the two-column grid. Index i goes to row i / 2 and column i % 2. With 3 items and 2
        // resources, the resources land at indexes 3 and 4, which are row 1 column 1 and row 2
        // column 0.
        var currentIndex = -1;
        foreach (var itemAmount in recipe.ItemIngredients)
        {
            currentIndex++;
            var itemItemAmount = new WorkRecipeItemIngredientDisplay(job) { GridRow = currentIndex / 2, GridColumn = currentIndex % 2, ItemIngredient = itemAmount, StorageInventoryId = inventoryStorage?.Model.Id, CharacterInventoryId = playerInventory?.Model.Id };
            itemItemAmount.Padding = new CandideThickness(2, 2, 2, 1);
            itemItemAmount.Margin = new CandideThickness(2, 0);

            RequirementsGrid.AddChild(itemItemAmount);

        }

        if (recipe.ResourceAmounts.Length != 0)
        {
            // Connected inputs are worked out once per rebuild, and only when the recipe uses
            // resources.
            var resourceInputBuildingIds = CheckForInputs(building.Model.InputConnectionIds, job);
            foreach (var resourceAmount in recipe.ResourceAmounts)
            {
                currentIndex++;
                var itemResourceAmount = new WorkRecipeResourceIngredientDisplay(job, resourceInputBuildingIds) { GridRow = currentIndex / 2, GridColumn = currentIndex % 2, ResourceAmount = resourceAmount, ResourceStorageId = resourceStorage?.Model.Id };
                itemResourceAmount.Padding = new CandideThickness(2, 2, 2, 1);
                itemResourceAmount.Margin = new CandideThickness(2, 0);
            RequirementsGrid.AddChild(itemResourceAmount);
        }
        }

        // A recipe with no ingredients shows its description in the grid instead, if it has one.
        if (RequirementsGrid.ChildrenCount == 0 && recipe.Description is {} description)
            RequirementsGrid.AddChild(new CandideTextLabel() { StringId = description, Wrap = true, Padding = new CandideThickness(6, 3) });

        // Each rebuild resets the checkbox to the recipe's default, discarding the previous
        // choice.
        _repeat.Checkbox.IsToggledOn = recipe.DefaultRepeatableSelected;
    }
    
    public void SelectedRecipeChanged(string selectedRecipe)
    {
        _currentRecipe = selectedRecipe;
        OnCurrentRecipeChanged();
    }

    /// <summary>
    /// A null state clears the matching id. The description label matches neither type check and is
    /// left unchanged.
    /// </summary>
    public void SetInventoryState(JobInventoryStorageState? inventoryStorageState, JobResourceStorageState? resourceStorageState, JobPlayerInventoryState? playerInventoryState)
    {
        if (_currentRecipe == null) return;
        
        foreach (var childElement in RequirementsGrid.ChildrenEnumerable)
        {
            if (childElement is WorkRecipeItemIngredientDisplay itemElement)
            {
                itemElement.CharacterInventoryId = playerInventoryState?.InventoryId;

                Guid? storageInventoryId = inventoryStorageState?.InventoryId;
                itemElement.StorageInventoryId = storageInventoryId;

                itemElement.InvalidateData();
            }

            if (childElement is WorkRecipeResourceIngredientDisplay resourceElement)
            {
                resourceElement.ResourceStorageId = resourceStorageState?.ResourceStorageId;

                resourceElement.InvalidateData();
            }
        }
    }

    /// <summary>
    /// Collects the construction ids of buildings that feed this job's building through logistics
    /// connections and have an output. A null list or a null job gives an empty list.
    /// </summary>
    private List<string> CheckForInputs(List<Guid> inputConnectionIds, Job? job)
    {
        var resourceInputBuildingIds = new List<string>();

        if(inputConnectionIds == null) return resourceInputBuildingIds;

        //If no job is connected it should not count as an input.
        if(job == null) return resourceInputBuildingIds;


        foreach(var inputConnectionId in inputConnectionIds)
        {
            // Connections that cannot be found are skipped without a warning. Only a mismatched
            // destination is reported.
            if (GameState.TryGetLogisticsConnection(inputConnectionId, out var connection))
            {
                if(connection.DestinationBuildingId != job.Model.BuildingId)
                {
                    WarningHelper.Warning($"Connection had destination building ID {connection.DestinationBuildingId} but the job has building ID {job.Model.BuildingId}");
                    continue;
                }

                if (GameState.TryGetBuilding(connection.SourceBuildingId, out var sourceBuilding))
                {
                    if (sourceBuilding.Model.Output.HasValue)
                    {
                        // Construction ids are added without checking for repeats, so two sources
                        // with the same construction appear twice.
                        resourceInputBuildingIds.Add(sourceBuilding.Model.ConstructionId);
                    }
                }
            }
        }

        return resourceInputBuildingIds;
    }
}
