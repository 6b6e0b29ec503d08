/*
 * Shows the selected furniture recipe (its title, tooltip and a two-column grid of item and
 * resource requirements) and runs a client-side crafting queue for it. Clicking craft adds the
 * spinner value (1 to 99) to a queue. On each draw, UpdateCraft advances a progress bar, sends one
 * craft request through JobUiContext near the end of each cycle, and counts one craft down when
 * the cycle completes. A successful request starts a short ghost animation that moves the
 * furniture sprite from the progress bar to the selected entry of the furniture list. A selection
 * change rebuilds the requirements and cancels any queue; an inventory change only updates the
 * existing requirement displays.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Components;
using Calratec.CalratecUI.Input;
using Calratec.CandideUI.JobUiNew.State;
using Calratec.Database.Doodad;
using Calratec.GameModels;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Models.Jobs;
using Calratec.Graphics;
using Calratec.PlayerMode.Furniture;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Data.Furniture;
using Shared.Models.Items;
using Shared.Text;
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Tooltip;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa.Models.Logistics;
using FontStashSharp.RichText;
using Calratec.CandideUI;
using Calratec.CandideUI.JobUiNew;

namespace Calratec.CalratecUI.JobUiNew.UserControls;

/// <summary>
/// Class that shows details for the selected furniture option crafting and allows to add new crafting orders
/// </summary>
public class FurnitureRecipeDetailsUserControl : CandidePanel
{
    /// <summary>
    /// Id of the shown furniture; null or empty means nothing is selected, which hides the details
    /// and keeps the crafting bar empty.
    /// </summary>
    private string _furnitureId;
    public readonly CandideGrid RequirementsGrid;
    private readonly CandideLabelButton _addButton;
    private readonly TranslationCenteredLabel _recipeTitle;
    private readonly CandideVerticalStackPanel _verticalStackPanel;
    public readonly CandideGrid OrderPanel;
    private readonly CalratecIntSpinner _spinner;
    private readonly CandideHorizontalProgressBar _craftingBar;
    private readonly CandideTextLabel _craftingBarLabel;
    private readonly CandideIconButton _craftStopButton;

    /// <summary>
    /// Progress of the current craft cycle from 0 to 1; the progress bar shows this value directly.
    /// </summary>
    private float _craftingTimer;
    /// <summary>
    /// Crafts still waiting; adding to it while crafting extends the current run rather than
    /// starting a new one.
    /// </summary>
    private int _queuedAmount;
    /// <summary>
    /// Crafts completed in the current run; it speeds up both the progress bar and the ghost, and
    /// only StopCrafting resets it.
    /// </summary>
    private int _crafted;
    public bool Crafting => _queuedAmount > 0;

    /// <summary>
    /// Set once the request for the current cycle has been sent, so a cycle that spends several
    /// frames between 0.9 and 1 sends one request.
    /// </summary>
    private bool _sentCraftRequest;
    private float _ghostTimer;
    /// <summary>
    /// The 0.25 default is replaced with 1 by OnSuccess, which is also the only place _ghost
    /// becomes true, so every shown ghost lasts 1 unit of scaled time.
    /// </summary>
    private float _ghostTime = 0.25f;

    private bool _ghost;

    private FurnitureListView _furnitureListView;

    /// <summary>
    /// Layout: a two-row grid whose filling first row holds the title and requirements, and whose
    /// auto-sized second row holds the crafting bar above the craft button and spinner.
    /// </summary>
    public FurnitureRecipeDetailsUserControl()
    {
        HorizontalAlignment = HorizontalAlignment.Stretch;

        var grid = new CandideGrid
        {
            RowsProportions = { Proportion.Fill, Proportion.Auto },
            DefaultColumnProportion = Proportion.Fill,
            VerticalAlignment = VerticalAlignment.Stretch
        };

        // 32 * 4 + 10 = 138 pixels minimum.
        MinHeight = 32 * 4 + 10;

        OrderPanel = new CandideGrid()
        {
            ColumnsProportions = { Proportion.Fill, Proportion.Auto },
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Bottom,
            Top = 2
        };

        // The spinner sets how many crafts one click queues; its 1 to 99 range bounds a single
        // click, not the queue total.
        _spinner = new CalratecIntSpinner()
        {
            Min = 1,
            Max = 99,
            GridColumn = 1,
            Value = 1,
            AllowPlayerInput = true,
            StepValue = 1,
            VerticalAlignment = VerticalAlignment.Center
        };
        // Starts disabled; OnCurrentRecipeChanged enables it only for a valid recipe that the
        // citizen's job level allows.
        _addButton = new CandideLabelButton(130)
        {
            Text = StringDefinitions.GetString(StringId.Buildings_FurnitureCraft),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Padding = new CandideThickness(2, 6),
            GridColumn = 0,
            Enabled = false,
            Margin = new CandideThickness(2, 0, 2, 0),
            OnClickedSoundEvent = "event:/interface/crafting/ui_crafting_button_craft",
            OnClickAction = () =>
            {
                // A click with no selection queues nothing.
                if (_furnitureId == null)
                    return;

                // JobUiContext decides whether crafting is possible right now; if not, the click
                // queues nothing.
                if (!JobUiContext.CheckCanCraftFurniture(_furnitureId))
                {
                    return;
                }

                // Queues add up: two clicks with the spinner at 5 queue 10 crafts.
                AddCrafts(_spinner.Value);
            }
        };
        RequirementsGrid = new CandideGrid
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
        };
        _recipeTitle = new TranslationCenteredLabel(null, false)
        {
            Margin = new CandideThickness(0, 0, 4, 0),
        };

        var orderLayout = new CandideGrid()
        {
            ColumnsProportions = { Proportion.Fill, Proportion.Auto },
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Bottom,
            Top = 2,
            Width = 207,
            Margin = new CandideThickness(0, 0, 0, 2),
        };

        // The bar's Progress is set straight from _craftingTimer, and its child label shows the
        // remaining queue.
        _craftingBar = new CandideHorizontalProgressBar()
        {
            Style = HorizontalProgressBarStyle.Flat,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new CandideThickness(2, 0, 2, 0),
            Height = 28,
        };
        _craftingBarLabel = new CandideTextLabel()
        {
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Center,
            Padding = new CandideThickness(16, 0, 8, 0),
            TextColor = StyleHelper.TextNormalColor,
        };
        _craftingBar.SetChild(_craftingBarLabel);

        // Enabled only while a queue exists (UpdateCraft sets this every frame); clicking it
        // clears the run through StopCrafting.
        _craftStopButton = new CandideIconButton("ui:no")
        {
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Center,
            Enabled = false,
            GetTooltipContent = () => new[] { new CandideTextLabel { StringId = StringId.Ui_Cancel } },
            OnClickedSoundEvent = "event:/interface/cancel",
            OnClickAction = () => { StopCrafting(); },
            GridColumn = 1,
        };
        orderLayout.AddChild(_craftingBar);
        orderLayout.AddChild(_craftStopButton);

        var bottomAddLayout = new CandideVerticalStackPanel
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Bottom,
            GridRow = 1,
        };

        _verticalStackPanel = new CandideVerticalStackPanel();
        _verticalStackPanel.AddChild(_recipeTitle);
        _verticalStackPanel.AddChild(RequirementsGrid);

        OrderPanel.AddChild(_addButton);
        OrderPanel.AddChild(_spinner);

        bottomAddLayout.AddChild(orderLayout);
        bottomAddLayout.AddChild(OrderPanel);

        grid.AddChild(_verticalStackPanel);
        grid.AddChild(bottomAddLayout);

        AddChild(grid);
    }

    /// <summary>
    /// Stop doing crafting
    /// </summary>
    public void StopCrafting()
    {
        // Resets the whole run: timer, queue, completed count and pending-request flag. The next
        // run therefore starts at base speed and sends a fresh request; a request already sent is
        // not withdrawn.
        _craftingTimer = 0f;
        _queuedAmount = 0;
        _crafted = 0;
        _sentCraftRequest = false;
    }

    /// <summary>
    /// Start crafting items
    /// </summary>
    private void AddCrafts(int amount)
    {
        // Adds to any running queue without touching the timer, so a cycle in progress continues.
        _queuedAmount += amount;
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        base.InternalDraw(context);
        // Crafting and the ghost advance only while this control is drawn, timed by
        // Globals.GameTime; the ghost is drawn after the base content so it appears on top.
        UpdateCraft();
        UpdateGhost(context);
    }

    /// <summary>
    /// Update and render crafted item ghost
    /// </summary>
    private void UpdateGhost(UiRenderContext context)
    {
        if (!_ghost)
            return;

        // Uses the same speed-up as UpdateCraft: a factor from 1 to 4 that grows with the
        // completed count through a quadratic ease-in up to 10 crafts, so ghosts shorten as
        // crafting speeds up.
        var animSpeed = CandideMathHelper.InterpolateBetween(
            InterpolationHelperExtemsion.QuadIn(
                CandideMathHelper.From0To1Between(
                    _crafted, 0, 10)),
            1f, 4f);
        _ghostTimer += animSpeed * (float)Globals.GameTime.ElapsedGameTime.TotalSeconds;
        // The ghost ends once its time is used up or the selection is cleared.
        if (_ghostTimer >= _ghostTime || _furnitureId == null)
        {
            _ghost = false;
            return;
        }

        if (!FurnitureDataBase.DataMap.TryGetValue(_furnitureId, out var furnitureData))
            return;

        // The sprite comes from the first entry of the furniture's first rotation and, below, that
        // entry's first frame.
        var (entityId, _, frameRef, _) = furnitureData.Rotations[0][0];
        if (!DoodadDatabaseManager.TryGetEntityBaseData(entityId, out var entityData))
            return;

        var barStart = _craftingBar.CalculateScreenPosition();
        // The start point is 80% of the way across the crafting bar; the end point is the selected
        // entry of the furniture list. Both are in screen space.
        var barProgressEnd = barStart + new Vector2(_craftingBar.BorderBounds.Width * 0.8f, 0);

        var listEnd = _furnitureListView.CalculateScreenPosition() + _furnitureListView.GetSelectionScreenPosition();

        var spriteSheet = entityData.SpriteSheet;
        var frame = frameRef[0][0];
        var sourceRect = spriteSheet.GetFrame(frame);
        // The eased screen position is turned back into coordinates relative to this control by
        // subtracting its own screen position.
        var pos = Vector2.Lerp(
            barProgressEnd,
            listEnd,
            InterpolationHelperExtemsion.QuadOut(
                CandideMathHelper.From0To1Between(
                    _ghostTimer, 0, _ghostTime))) - CalculateScreenPosition();

        // Opacity rises from 128 to 255 over the first quarter of the ghost's duration.
        var alpha = (int)CandideMathHelper.InterpolateBetween(
            InterpolationHelperExtemsion.QuadOut(
                CandideMathHelper.From0To1Between(
                    _ghostTimer, 0, _ghostTime * 0.25f)),
            128, 255);

        int size = 1;
        context.DrawSprite(
            spriteSheet,
            sourceRect,
            pos * size,
            Vector2.One,
            0,
            Vector2.Zero,
            new Color(255, 255, 255, alpha),
            SpriteEffects.None);
    }

    /// <summary>
    /// Update crafting progress bar
    /// </summary>
    private void UpdateCraft()
    {
        // With no queue or no selection, the bar is emptied and cancel is disabled on every frame.
        if (_queuedAmount <= 0 || _furnitureId == null)
        {
            _craftingBar.Progress = 0f;
            _craftingBarLabel.Text = string.Empty;
            _craftStopButton.Enabled = false;
            return;
        }

        _craftStopButton.Enabled = true;
        float delta = (float)Globals.GameTime.ElapsedGameTime.TotalSeconds;
        // The speed factor grows with _crafted, from 1 at the start of a run toward 4 after ten
        // crafts; at factor 1 a cycle takes one second of game time.
        var animSpeed = CandideMathHelper.InterpolateBetween(
            InterpolationHelperExtemsion.QuadIn(
                CandideMathHelper.From0To1Between(
                    _crafted, 0, 10)),
            1f, 4f);
        _craftingTimer += delta * animSpeed;

        // The request for a craft is sent once the cycle reaches 0.9, before the cycle completes
        // at 1.
        if (_craftingTimer >= 0.9f)
        {
            if (!_sentCraftRequest)
            {
                _sentCraftRequest = true;
                // If JobUiContext refuses the request, the whole queue is dropped, and the check
                // below then stops the run in the same frame.
                if (!JobUiContext.OnClientFurnitureCraft(_furnitureId, OnSuccess, OnError))
                {
                    _queuedAmount = 0;
                }
            }

            if (_craftingTimer >= 1f)
            {
                // Subtracting 1 instead of zeroing keeps the overshoot: a timer of 0.98 plus a
                // 0.05 step becomes 1.03, and the next cycle starts at 0.03.
                _craftingTimer -= 1.0f;
                _sentCraftRequest = false;
                _crafted++;
                _queuedAmount -= 1;
            }

            // Reached either after the last queued craft completes or after a refused request.
            if (_queuedAmount <= 0)
            {
                StopCrafting();
                _craftingBar.Progress = 0f;
                _craftingBarLabel.Text = string.Empty;
                return;
            }
        }

        // The timer's 0 to 1 range maps directly to bar progress; the label counts the crafts
        // still queued, including the one in progress.
        _craftingBar.Progress = _craftingTimer;
        _craftingBarLabel.Text = StringDefinitions.GetFormatString(StringId.Buildings_FurnitureCrafting, _queuedAmount.ToString());
    }

    private void OnSuccess()
    {
        // Only a confirmed craft shows the ghost; a new success restarts it from the bar even if
        // one is already moving.
        _ghost = true;
        _ghostTimer = 0;
        _ghostTime = 1f;
    }

    private void OnError(byte obj)
    {
        // Any failure ends the whole run; the byte value itself is not inspected.
        StopCrafting();
    }


    /// <summary>
    /// Update raw material requirements list display and ordering panel when current recipe changes
    /// </summary>
    private void OnCurrentRecipeChanged()
    {
        // Any selection change cancels the current run before the new recipe is shown.
        StopCrafting();
        // Every lookup in this chain must succeed: a selected id, the active job, its citizen, its
        // building, and furniture data with a recipe. Any failure hides both the details and the
        // order panel.
        if (string.IsNullOrEmpty(_furnitureId)
            || !GameState.TryGetActiveJob(JobUiContext.State.JobId, out Job job)
            || !job.Model.CitizenId.HasValue
            || !GameState.TryGetActiveCitizen(job.Model.CitizenId.Value, out var citizen)
            || !GameState.TryGetBuilding(job.Model.BuildingId, out var building)
            || FurnitureDataBase.GetOrNull(_furnitureId) is not { } furnitureData
            || furnitureData.Recipe is not { } recipe
        )
        {
            _verticalStackPanel.Visible = false;
            OrderPanel.Visible = false;
            return;
        }

        _verticalStackPanel.Visible = true;
        OrderPanel.Visible = true;
        //Require citizen job level checks
        if (citizen.Model.GetCurrentJobLevel() < recipe.LevelRequirement)
        {
            // A citizen below the recipe's level requirement sees the required level on the
            // button, and both the button and the spinner are disabled.
            _addButton.Enabled = false;
            _addButton.Text = StringDefinitions.GetFormatString(StringId.Buildings_CitizenSkillRequired, recipe.LevelRequirement.ToString());
            _spinner.Enabled = false;
        }
        else
        {
            _addButton.Enabled = true;
            _addButton.Text = StringDefinitions.GetString(StringId.Buildings_FurnitureCraft);
            _spinner.Enabled = true;
        }

        _recipeTitle.StringId = furnitureData.DisplayNameKey;

        //Set up tooltip
        if (furnitureData.DescriptionKey.HasValue)
        {
            // A tooltip is set only when the furniture has a description; the lambda captures
            // furnitureData, so it keeps showing this recipe.
            _recipeTitle.GetTooltipContent = () => CandideTooltipHelper.BuildFurnitureRecipeOutputTooltip(furnitureData);
        }
        else
        {
            //No description? Do not set up a tooltip.
            _recipeTitle.GetTooltipContent = null;
        }

        _recipeTitle.GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left;

        // Each inventory stays null when its state is absent or the lookup fails, and the displays
        // then receive a null id.
        SimpleInventory inventory = null;
        SimpleInventory outputInventory = null;
        InternalResourceStorage resourceStorage = null;

        if (JobUiContext.State.PlayerInventoryState is not null)
        {
            GameState.TryGetActiveInventory(JobUiContext.State.PlayerInventoryState.InventoryId,
                out inventory);
        }

        if (JobUiContext.State.InventoryStorageState is not null)
            GameState.TryGetActiveInventory(JobUiContext.State.InventoryStorageState.InventoryId,
                out outputInventory);
        if (JobUiContext.State.ResourceStorageState is not null)
            GameState.TryGetActiveInternalResourceStorage(
                JobUiContext.State.ResourceStorageState.ResourceStorageId, out resourceStorage);

        // Requirements are rebuilt from scratch on each selection change.
        RequirementsGrid.ClearChildren();
        // One index runs across items and then resources, filling a two-column grid row by row.
        // With three items and two resources, the resources land at index 3 (row 1, column 1) and
        // index 4 (row 2, column 0).
        var index = -1;
        if (recipe.ItemIngredients is not null)
        {
            foreach (var itemIngredient in recipe.ItemIngredients)
            {
                index++;
                var widget = new WorkRecipeItemIngredientDisplay(job, IconFlag.MaterialIcon2,
                    TextHorizontalAlignment.Left)
                {
                    GridRow = index / 2,
                    GridColumn = index % 2,
                    ItemIngredient = itemIngredient,
                    StorageInventoryId = outputInventory?.Model.Id,
                    CharacterInventoryId = inventory?.Model.Id,
                    Padding = new CandideThickness(2, 2, 2, 1),
                    Margin = new CandideThickness(2, 0),
                };

                RequirementsGrid.AddChild(widget);
            }
        }

        if (recipe.ResourceAmounts is { Length: > 0 })
        {
            // Construction ids of source buildings feeding this building are passed to each
            // resource display.
            var inputs = CheckForInputs(building.Model.InputConnectionIds, job);

            foreach (var resourceAmount in recipe.ResourceAmounts)
            {
                index++;
                var widget = new WorkRecipeResourceIngredientDisplay(job, inputs, IconFlag.MaterialIcon2, TextHorizontalAlignment.Left)
                {
                    GridRow = index / 2,
                    GridColumn = index % 2,
                    ResourceAmount = resourceAmount,
                    ResourceStorageId = resourceStorage?.Model.Id,
                    Padding = new CandideThickness(2, 2, 2, 1),
                    Margin = new CandideThickness(2, 0),
                };

                RequirementsGrid.AddChild(widget);
            }
        }
    }
    
    /// <summary>
    /// Called from the parent user control when the furniture tool list view selection changes. 
    /// Update the recipe details shown
    /// </summary>
    public void SelectedFurnitureChanged(FurnitureListView furnitureListView, bool canSelect)
    {
        _furnitureListView = furnitureListView;
        // Item1 of the selected option is used as the furniture id; when selection is not allowed
        // the id becomes null, which hides the details.
        var key = canSelect ? furnitureListView.SelectedFurnitureOption?.Item1 : null;
        SelectedFurnitureChanged(key);
    }

    public void SelectedFurnitureChanged(string selectedFurniture)
    {
        // Selecting the same id again still rebuilds the grid and cancels crafting.
        _furnitureId = selectedFurniture;
        OnCurrentRecipeChanged();
    }

    /// <summary>
    /// Called when the external inventory state changes.
    /// Inform the displays of the new state.
    /// </summary>
    public void SetInventoryState(
        JobInventoryStorageState inventoryStorageState,
        JobResourceStorageState resourceStorageState,
        JobPlayerInventoryState playerInventoryState)
    {
        // Unlike a selection change, this keeps the existing widgets and only updates their source
        // ids before invalidating them; a null state clears the matching id.
        foreach (CandideUiElement child in RequirementsGrid.ChildrenEnumerable)
        {
            if (child is WorkRecipeItemIngredientDisplay item)
            {
                item.CharacterInventoryId = playerInventoryState?.InventoryId;
                item.StorageInventoryId = inventoryStorageState?.InventoryId;
                item.InvalidateData();
            }

            if (child is WorkRecipeResourceIngredientDisplay resource)
            {
                resource.ResourceStorageId = resourceStorageState?.ResourceStorageId;
                resource.InvalidateData();
            }
        }
    }

    /// <summary>
    /// Check for what resources are still going to be delivered
    /// </summary>
    private List<string> CheckForInputs(List<Guid> inputConnectionIds, Job job)
    {
        // Collects construction ids of connected source buildings that have an output; a null id
        // list or null job gives an empty list.
        var content = new List<string>();
        if (inputConnectionIds is null)
        {
            return content;
        }

        if (job is null)
        {
            return content;
        }

        foreach (var inputConnectionId in inputConnectionIds)
        {
            if (!GameState.TryGetLogisticsConnection(inputConnectionId, out LogisticsConnectionModel inputConnection))
            {
                continue;
            }

            // A connection that points at another building only logs a warning and adds nothing.
            if (inputConnection.DestinationBuildingId != job.Model.BuildingId)
            {
                WarningHelper.Warning(
                    $"Connection had destination building ID {inputConnection.DestinationBuildingId} but the job has building ID {job.Model.BuildingId}");
            }
            else if (GameState.TryGetBuilding(inputConnection.SourceBuildingId, out Building sourceBuilding) 
                     && sourceBuilding.Model.Output is not null)
            {
                // Duplicates are kept when two sources share a construction id.
                content.Add(sourceBuilding.Model.ConstructionId);
            }

        }

        return content;
    }
}
