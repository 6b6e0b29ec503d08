/*
 * Shows one citizen entry in the town overview list: portrait, home building icon, name with
 * current job and level, and a text line for hunger and unassigned status. Assigning Citizen
 * rebuilds all of these from the CitizenTownOverviewData and game state. As a drag source, it
 * creates a CitizenDraggableHolderContent with itself as the origin and raises CitizenPickedUp. As
 * a drop target, it is the holder the drag content expects for Undefined-type drops. It shares
 * hover and drag ids with TownOverviewControl the same way the slot holders do, so a list entry
 * and its slot highlight together.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.TownOverview.Components;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.Toolkit;
using DorleZa.Shared.Graphics;
using ObteRa.Database;
using ObteRa.MessageModels.Towns;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Data.DataModels;
using Shared.Models.Construction;
using Shared.Text;

namespace Calratec.CandideUI.TownOverview.Components;

public class TownOverviewCitizenHolder : CandideHolderBase
{
    private readonly TownOverviewControl _townOverviewControl;
    /// <summary>
    /// Run on both a secondary mouse press and controller X.
    /// </summary>
    private readonly Action _secondaryAction;

    private CandideIcon _citizenIcon;
    private CandideIcon _buildingIcon;
    private CandideTextLabel _importantInfoText;
    private CandideTextLabel _name;

    private CitizenTownOverviewData _citizen;

    /// <summary>
    /// Raised on every successful pickup with the content just created, before that content is
    /// returned.
    /// </summary>
    public event EventHandler<CitizenDraggableHolderContent?>? CitizenPickedUp;

    public CitizenTownOverviewData Citizen
    {
        get => _citizen;
        set
        {
            _citizen = value;
            // Setting Citizen is the only trigger for refreshing the display; the data object is
            // replaced as a whole, not observed.
            OnCitizenChanged();
        }
    }

    private void OnCitizenChanged()
    {
        var citizen = CitizenDataBase.GetCitizenOrMissing(_citizen.CitizenBaseId);
        _citizenIcon.Icon = citizen.IconId;
        
        // The home building and the citizen slot id must be both set or both unset; a
        // half-assigned citizen throws rather than showing partial data.
        if (_citizen.HomeBuildingId.HasValue && !_citizen.CitizenSlotId.HasValue || !_citizen.HomeBuildingId.HasValue && _citizen.CitizenSlotId.HasValue)
        {
            throw new IxbelioDevelopmentException("Not expected. If a home building is set, a citizen slot should be also site and vice versa");
        }
        
        if (_citizen.HomeBuildingId.HasValue)
        {
            // A home building that is not found in game state hides the building icon instead of
            // throwing.
            if (GameState.TryGetBuilding(_citizen.HomeBuildingId.Value, out var building))
            {
                var buildingData = ConstructionDataBase.GetConstructionOrMissing(building.Model.ConstructionId);
                _buildingIcon.Visible = true;
                _buildingIcon.Icon = buildingData.IconId;
            }
            else
            {
                _buildingIcon.Visible = false;
            }
        }
        else
        {
            _buildingIcon.Visible = false;
        }

        _importantInfoText.Text = string.Empty;

        // The hunger line shows 1 minus CurrentHunger as a whole percentage, so a CurrentHunger of
        // 0.25 shows 75%. A hunger of exactly 0 adds no line.
        if (_citizen.CurrentHunger != 0)
        {
            _importantInfoText.Text = string.Format(StringDefinitions.GetString("Citizens_CurrentHunger"), (1 - _citizen.CurrentHunger).ToString("P0"));
        }
        else
        {
            _importantInfoText.Visible = false;
        }

        // The unassigned status is appended after any hunger line with a newline, or stands alone,
        // so the label holds zero, one or two lines.
        if (!_citizen.HomeBuildingId.HasValue)
        {
            if (!string.IsNullOrEmpty(_importantInfoText.Text))
            {
                _importantInfoText.Text += "\n" + StringDefinitions.GetString("Citizens_Unassigned");
            }
            else
            {
                _importantInfoText.Text = StringDefinitions.GetString("Citizens_Unassigned");
            }
        }
        
        // Visibility is finally decided by whether any text was built.
        _importantInfoText.Visible = !string.IsNullOrEmpty(_importantInfoText.Text);

        // HomeBuildingId.Value cannot be null here, because the earlier check throws whenever a
        // slot id is set without a home building. Job and level are shown only when the slot still
        // exists in game state.
        if (_citizen.CitizenSlotId.HasValue && GameState.TryGetCitizenSlot(_citizen.CitizenSlotId.Value, _citizen.HomeBuildingId.Value, out _))
        {
            var currentJob = JobDataBase.GetJobOrNull(_citizen.CurrentJob);

            // A job id that is set but not found in the job database throws.
            if (currentJob == null && _citizen.CurrentJob != null)
            {
                throw new IxbelioDevelopmentException("Unexpected");
            }
            
            // With a job other than the unemployed id, the label combines the translated name, the
            // level from JobExperience for that job, and the job name chosen by the citizen's sex.
            // Otherwise only the translated name is shown.
            _name.Text = currentJob == null || currentJob.Id == "job:unemployed" ? _citizen.Name.GetTranslation() : string.Format(StringDefinitions.GetString("Citizens_NameAndCurrentJobLevel"), _citizen.Name.GetTranslation(), _citizen.JobExperience[_citizen.CurrentJob!].Level, currentJob.GetName(_citizen.Appearance.IsMale));
            return;
        }

        // A citizen without a slot, or whose slot is missing from game state, shows only their
        // name.
        _name.Text = _citizen.Name.GetTranslation();
    }


    /// <summary>
    /// Builds a three-column grid with the portrait, the centred name and the building icon on the
    /// first row. The info text sits on a second row spanning the first two columns. The
    /// placeholder icons set here are replaced when Citizen is assigned.
    /// </summary>
    public TownOverviewCitizenHolder(TownOverviewControl townOverviewControl, Action secondaryAction)
    {
        _townOverviewControl = townOverviewControl;
        _secondaryAction = secondaryAction;
        AcceptsPickup = true;
        AcceptsDrop = true;
        Padding = new CandideThickness(2, 3, 6, 3);

        var topGrid = new CandideGrid { ColumnsProportions = { Proportion.Auto, Proportion.Fill, Proportion.Auto  }, DefaultRowProportion = Proportion.Auto, HorizontalAlignment = HorizontalAlignment.Stretch };
        var citizenIconPanel = new CandidePanel { GridColumn = 0, GridRow = 0};
        _citizenIcon = new CandideIcon(IconFlag.Small) { Icon = "sam" };
        // Negative right and bottom padding pull the scaled building icon past its cell edge.
        _buildingIcon = new CandideIcon(IconFlag.Tiny)
        {
            Scale = new Vector2(0.75f),
            Padding = new CandideThickness(0, 0, -4, -2),
            Icon = "sam",
            GridColumn = 2,
        };
        citizenIconPanel.AddChild(_citizenIcon, false);
        topGrid.AddChild(_buildingIcon, false);
        var importantInfoPanel = new CandideVerticalStackPanel { GridRow = 1, GridColumnSpan = 2 };
        _importantInfoText = new CandideTextLabel { Wrap = true, HorizontalAlignment = HorizontalAlignment.Stretch, Margin = new CandideThickness(4) };
        importantInfoPanel.AddChild(_importantInfoText, false);
        
        _name = new TranslationCenteredTextLayout(170, 18)
        {
            VerticalAlignment = VerticalAlignment.Center,
            GridColumn = 1,
            GridRow = 0,
            Margin = new CandideThickness(0, 0, 0, 0)
        };
        topGrid.AddChild(citizenIconPanel, false);
        topGrid.AddChild(_name, false);
        topGrid.AddChild(importantInfoPanel, false);
        SetChild(topGrid);
    }

    /// <summary>
    /// Returns null while disabled, so no drag starts and no pickup event fires.
    /// </summary>
    public override ICandideDraggableHolderContent GetPickupContent()
    {
        if (!Enabled) return null;
        var content = new CitizenDraggableHolderContent(this, _citizen.Id, _citizen.CitizenBaseId);
        CitizenPickedUp?.Invoke(this, content);
        return content;
    }

    public override void Update(GameTime gameTime)
    {
        if (IsHovered)
        {
            // Unlike a slot, a list entry always has a citizen, so hovering always reports its id.
            _townOverviewControl.SlotHoveredCitizenId = Citizen.Id;
        }
         
        base.Update(gameTime);
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        var citizenId = Citizen.Id;
        // Uses the same highlight rules as CitizenSlotHolder, keyed by this entry's citizen id.
        if ((_townOverviewControl.HoveredCitizen.HasValue && _townOverviewControl.HoveredCitizen.Value == citizenId && _townOverviewControl.DraggedCitizenId.HasValue && _townOverviewControl.DraggedCitizenId.Value != citizenId) || 
            (_townOverviewControl.DraggedCitizenId.HasValue && (_townOverviewControl.DraggedCitizenId.Value == citizenId && _townOverviewControl.HoveredCitizen.HasValue && _townOverviewControl.HoveredCitizen.Value != citizenId)))
        {
            context.DrawSprite9Box(BorderBounds.Width, BorderBounds.Height, Silver_HoverSheet, BorderBounds.Location.ToVector2(), Vector2.One);
            Child?.Draw(context);
        }
        else if (!IsHovered && _townOverviewControl.HoveredCitizen.HasValue && _townOverviewControl.HoveredCitizen.Value == Citizen.Id)
        {
            context.DrawSprite9Box(BorderBounds.Width, BorderBounds.Height, Silver_ClickSheet, BorderBounds.Location.ToVector2(), Vector2.One);
            Child?.Draw(context);
        }
        else
        {
            base.InternalDraw(context);
        }
    }

    /// <summary>
    /// Base handling runs first, then the secondary action; the mouse handler below follows the
    /// same order.
    /// </summary>
    public override void OnControllerXPressed()
    {
        base.OnControllerXPressed();
        _secondaryAction.Invoke();
    }

    public override void OnMouseSecondaryDown()
    {
        base.OnMouseSecondaryDown();
        _secondaryAction.Invoke();
    }
}
