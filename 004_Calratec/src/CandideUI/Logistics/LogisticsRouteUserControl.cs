/*
 * Builds a fixed-width panel for setting up a logistics route from a source building's output to a
 * destination building's input. The user picks a repeating or a requesting mode, then resources
 * and/or items within that mode. The constructor enables only the sub-options that CompareAll
 * reports as compatible for the two buildings. It also wires the two mode checkboxes so that
 * switching one on switches the other off and shows its own sub-options and tooltip. Update
 * re-reads the selection every frame to enable Save, and Save hands that same selection to the
 * caller's callback.
 */
using System;
using DorleZa.Shared.Graphics;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Input;
using Calratec.CalratecUI.Input;
using ObteRa.Models.Buildings;
using Microsoft.Xna.Framework;
using Shared.Models.Buildings;
using Shared.Models.Construction;
using Shared.Text;

namespace Calratec.CandideUI.Logistics;

public class LogisticsRouteUserControl : CandidePanel
{
    /// <summary>
    /// Hidden at first, so a new route shows no delete option; SetOnDelete makes it visible and
    /// gives it a handler.
    /// </summary>
    private readonly CandideIconLabelButton _deleteBtn = new("ui:no", IconFlag.ConstantHeight, 100) { StringId = StringId.Ui_Delete, Visible = false };
    
    /// <summary>
    /// Both mode checkboxes start disabled. The constructor enables each one only when at least one
    /// of its two sub-options is enabled.
    /// </summary>
    private readonly CalratecCheckboxLabel _repeatingCb = new(CheckboxType.Medium, 120, false)
        { Text = StringDefinitions.GetString("Logistics_Repeating"), Enabled = false };
    
    private readonly CalratecCheckboxLabel _requestCb = new(CheckboxType.Medium, 120, false)
        { Text = StringDefinitions.GetString("Logistics_Requesting"), Enabled = false };
    
    /// <summary>
    /// The four sub-option checkboxes start hidden and disabled. The mode toggle handlers control
    /// whether they are visible, and CompareAll decides whether they are enabled.
    /// </summary>
    private readonly CalratecCheckboxLabel _repeatingResources = new(CheckboxType.Medium, 120, true)
        { Text = StringDefinitions.GetString("Logistics_Resources"), Margin = new CandideThickness(12, 0, 0, 0), Enabled = false, Visible = false,
            GetTooltipContent = () => 
                [new CandideTextLabel()
                    { StringId = StringId.Logistics_Resources_Tooltip, Wrap = true }]};
    
    private readonly CalratecCheckboxLabel _repeatingItems = new(CheckboxType.Medium, 120, true)
        { Text = StringDefinitions.GetString("Logistics_Items"), Margin = new CandideThickness(12, 0, 0, 0), Enabled = false, Visible = false,
            GetTooltipContent = () =>
                [new CandideTextLabel()
                    { StringId = StringId.Logistics_Items_Tooltip, Wrap = true }]};
    
    private readonly CalratecCheckboxLabel _requestingResources = new(CheckboxType.Medium, 120, true)
        { Text = StringDefinitions.GetString("Logistics_Resources"), Margin = new CandideThickness(12, 0, 0, 0), Enabled = false, Visible = false,
            GetTooltipContent = () => 
                [new CandideTextLabel()
                    { StringId = StringId.Logistics_Resources_Tooltip, Wrap = true }]};
    
    private readonly CalratecCheckboxLabel _requestingItems = new(CheckboxType.Medium, 120, true)
        { Text = StringDefinitions.GetString("Logistics_Items"), Margin = new CandideThickness(12, 0, 0, 0), Enabled = false, Visible = false,
            GetTooltipContent = () =>
                [new CandideTextLabel()
                    { StringId = StringId.Logistics_Items_Tooltip, Wrap = true }]};
    
    /// <summary>
    /// Explanation text for requesting mode. It is visible only while the requesting checkbox is
    /// on, and the repeating tooltip below works the same way.
    /// </summary>
    private readonly CandideTextLabel _requestingTooltip = new()
        { Wrap = true, StringId = StringId.Logistics_Requesting_Tooltip, Visible = false, Margin = new CandideThickness(12, 12, 6, 6) };
    
    private readonly CandideTextLabel _repeatingTooltip = new()
        { Wrap = true, StringId = StringId.Logistics_Repeating_Tooltip, Visible = false, Margin = new CandideThickness(12, 12, 6, 6)  };
    
    private readonly CandideLabelButton _saveBtn = new(100)
    {
        StringId = StringId.Ui_Save,
        GridColumn = 0,
        Padding = new CandideThickness(6, 5, 6, 6),
        HorizontalAlignment = HorizontalAlignment.Center
    };
    
    private readonly CandideLabelButton _cancelBtn = new(100)
    {
        StringId = StringId.Ui_Cancel,
        GridColumn = 1,
        Padding = new CandideThickness(6, 5, 6, 6),
        HorizontalAlignment = HorizontalAlignment.Center
    };

    /// <summary>
    /// Lays out a separator, a "source → destination" header, a second separator, the mode and
    /// sub-option area, the delete button, and the Save/Cancel row. It throws if the source has no
    /// Output or the destination has no Input. That check runs before CompareAll and before
    /// anything is added to this panel.
    /// </summary>
    public LogisticsRouteUserControl(
        ConstructionModel sourceConstruction, 
        BuildingInstanceModel sourceBuildingModel, 
        ConstructionModel destinationConstruction, 
        BuildingInstanceModel destinationBuildingModel, 
        Action<BuildingLogisticsConfig> onSave,
        Action onCancel)
    {
        Width = 400;
        
        CandideVerticalStackPanel container = new CandideVerticalStackPanel()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            DefaultColumnProportion = Proportion.Fill,
        };
        
        container.AddChild(new CandideHorizontalSeparator()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Margin = new CandideThickness(0, 0, 0, 12)
        });
        
        CandideGrid buildingContainer = new CandideGrid()
        {
            ColumnsProportions = { Proportion.GridDefault, Proportion.Auto, Proportion.GridDefault },
            Margin = new CandideThickness(0, 0, 0, 12),
            HorizontalAlignment = HorizontalAlignment.Stretch,
        };

        // The config is read when Save is clicked, not when the control is built, so it reflects
        // every toggle made in between.
        _saveBtn.OnClickAction = () =>
        {
            onSave(GetSelectedConfig());
        };
        
        _cancelBtn.OnClickAction = onCancel;

        CandideGrid buildingButtonContainer = new CandideGrid()
        {
            Margin = new CandideThickness(0, 9, 0, 0),
            HorizontalAlignment = HorizontalAlignment.Stretch,
        };

        buildingButtonContainer.AddChild(_saveBtn);
        buildingButtonContainer.AddChild(_cancelBtn);
        
        // Source in column 0, right-aligned against the arrow in the Auto-sized middle column;
        // destination in column 2, left-aligned.
        buildingContainer.AddChild(new TranslationCenteredIconLabel(IconFlag.UnequalSize)
        {
            CandideIcon = { Scale = new Vector2(0.75f)},
            StringId = sourceConstruction.Name,
            Icon = sourceConstruction.IconId,
            GridColumn = 0,
            HorizontalAlignment = HorizontalAlignment.Right,
            Margin = new CandideThickness(0, 0, 9, 0)
        });
        
        buildingContainer.AddChild(new CandideIcon(IconFlag.ConstantHeight)
        {
            Icon = "arrow:right",
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Center,
            GridColumn = 1
        });
        
        buildingContainer.AddChild(new TranslationCenteredIconLabel(IconFlag.UnequalSize)
        {
            CandideIcon = { Scale = new Vector2(0.75f)},
            StringId = destinationConstruction.Name,
            Icon = destinationConstruction.IconId,
            GridColumn = 2,
            HorizontalAlignment = HorizontalAlignment.Left,
            Margin = new CandideThickness(6, 0, 3, 0)
        });
        
        container.AddChild(buildingContainer);
        
        container.AddChild(new CandideHorizontalSeparator()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Margin = new CandideThickness(0, 0, 0, 12)
        });

        // Two columns of fixed height: the mode checkboxes take their natural width, and the
        // sub-options and tooltips fill the rest.
        CandideGrid reasonContainer = new CandideGrid()
        {
            ColumnsProportions = { Proportion.Auto, Proportion.Fill },
            VerticalAlignment = VerticalAlignment.Stretch,
            Height = 260,
        };
        
        CandideVerticalStackPanel routeSelectionContainer = new CandideVerticalStackPanel
        {
            GridColumn = 0
        };
        
        CandideVerticalStackPanel typeSelectionContainer = new CandideVerticalStackPanel()
        {
            GridColumn = 1
        };

        // CompareAll takes these nullable values, so a missing Output or Input is rejected here
        // with a development exception.
        if (!sourceBuildingModel.Output.HasValue)
        {
            throw new Toolkit.IxbelioDevelopmentException("Source building has no Output?");
        }
        
        if (!destinationBuildingModel.Input.HasValue)
        {
            throw new Toolkit.IxbelioDevelopmentException("Destination building has no Input?");
        }
        
        (_repeatingResources.Enabled, _repeatingItems.Enabled, _requestingResources.Enabled, _requestingItems.Enabled) =
            BuildingLogisticsConfigExtensions.CompareAll(sourceBuildingModel.Output, destinationBuildingModel.Input);

        // A mode is selectable only if at least one of its sub-options is. For example, if
        // CompareAll returns (true, false, false, false), only repeating is enabled and requesting
        // stays greyed out.
        _repeatingCb.Enabled = _repeatingResources.Enabled || _repeatingItems.Enabled;
        _requestCb.Enabled = _requestingResources.Enabled || _requestingItems.Enabled;

        // The two modes are mutually exclusive: turning repeating on shows its sub-options and
        // tooltip and sets the requesting checkbox off.
        _repeatingCb.Checkbox.ToggledOn += (_, _) =>
        {
            _repeatingResources.Visible = true;
            _repeatingItems.Visible = true;
            _repeatingTooltip.Visible = true;
            
            _requestCb.Checkbox.IsToggledOn = false;
        };
        
        // Hiding the sub-options also removes them from GetSelectedConfig, which ignores controls
        // that are not visible.
        _repeatingCb.Checkbox.ToggledOff += (_, _) =>
        {
            _repeatingResources.Visible = false;
            _repeatingItems.Visible = false;
            _repeatingTooltip.Visible = false;
        };
        
        // The mirror of the repeating handler: requesting on shows its group and sets repeating
        // off.
        _requestCb.Checkbox.ToggledOn += (_, _) =>
        {
            _requestingResources.Visible = true;
            _requestingItems.Visible = true;
            _requestingTooltip.Visible = true;
            
            _repeatingCb.Checkbox.IsToggledOn = false;
        };
        
        _requestCb.Checkbox.ToggledOff += (_, _) =>
        {
            _requestingResources.Visible = false;
            _requestingItems.Visible = false;
            _requestingTooltip.Visible = false;
        };
        
        routeSelectionContainer.AddChild(_repeatingCb);
        routeSelectionContainer.AddChild(_requestCb);
        
        // The sub-options and tooltips of both modes share one column, and the toggle handlers
        // decide which group is shown.
        typeSelectionContainer.AddChild(_repeatingItems);
        typeSelectionContainer.AddChild(_repeatingResources);
        typeSelectionContainer.AddChild(_requestingItems);
        typeSelectionContainer.AddChild(_requestingResources);
        typeSelectionContainer.AddChild(_repeatingTooltip);
        typeSelectionContainer.AddChild(_requestingTooltip);

        reasonContainer.AddChild(routeSelectionContainer);
        reasonContainer.AddChild(typeSelectionContainer);
        
        container.AddChild(reasonContainer);

        // Sits above the Save/Cancel row and stays invisible unless SetOnDelete is called.
        container.AddChild(_deleteBtn);

        container.AddChild(buildingButtonContainer);
        
        AddChild(container);
    }

    /// <summary>
    /// Each mode checkbox is set on when either of its two flags is set, and each sub-option is
    /// then set from its own flag. A checked sub-option still counts only if it is enabled and
    /// visible when GetSelectedConfig reads it.
    /// </summary>
    public void SetExistingConfig(BuildingLogisticsConfig config)
    {
        _repeatingCb.Checkbox.IsToggledOn = config.AcceptsRepeatingItems || config.AcceptsRepeatingResources;
        _requestCb.Checkbox.IsToggledOn = config.AcceptsRequestingItems || config.AcceptsRequestingResources;

        _repeatingItems.Checkbox.IsToggledOn = config.AcceptsRepeatingItems;
        _repeatingResources.Checkbox.IsToggledOn = config.AcceptsRepeatingResources;
        _requestingItems.Checkbox.IsToggledOn = config.AcceptsRequestingItems;
        _requestingResources.Checkbox.IsToggledOn = config.AcceptsRequestingResources;
    }

    /// <summary>
    /// Turns this control into an edit of an existing route by showing and enabling the delete
    /// button with the given handler.
    /// </summary>
    public void SetOnDelete(Action onDelete)
    {
        _deleteBtn.Visible = true;
        _deleteBtn.Enabled = true;
        _deleteBtn.OnClickAction = onDelete;
    }

    /// <summary>
    /// A flag is true only when its sub-option is enabled (compatible), visible (its mode is on)
    /// and checked. For example, if repeating is on and Items is checked but CompareAll disabled
    /// it, AcceptsRepeatingItems stays false.
    /// </summary>
    private BuildingLogisticsConfig GetSelectedConfig()
    {
        BuildingLogisticsConfig config = new BuildingLogisticsConfig
        {
            AcceptsRepeatingResources = _repeatingResources is { Enabled: true, Visible: true, Checkbox: { } cb } && cb.IsToggledOn,
            AcceptsRepeatingItems = _repeatingItems is { Enabled: true, Visible: true, Checkbox: { } cb1 } && cb1.IsToggledOn,
            AcceptsRequestingResources = _requestingResources is { Enabled: true, Visible: true, Checkbox: { } cb2 } && cb2.IsToggledOn,
            AcceptsRequestingItems = _requestingItems is { Enabled: true, Visible: true, Checkbox: { } cb3 } && cb3.IsToggledOn,
        };

        return config;
    }

    public override void Update(GameTime gameTime)
    {
        // Polled every frame: Save is clickable only while the current selection passes IsValid.
        _saveBtn.Enabled = GetSelectedConfig().IsValid();
        base.Update(gameTime);
    }
}
