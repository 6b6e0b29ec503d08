/*
 * Shows one icon cell per required construction resource in a grid, labels each with its required
 * amount or "available/required", and reports through RequirementsMet whether every shown resource
 * is covered. Setting ResourceRequirement or ColumnCount rebuilds the cells. The rebuild then
 * reruns the availability pass, which is also what runs when AvailableResources is set. The cells
 * are keyed by resource in _displays, which is the state both passes share. The grid sits inside
 * an error text wrapper, so errors can be shown over it and loading ends once available resources
 * arrive.
 */
using DorleZa.Shared.Helpers;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.Graphics;
using Shared.Data;
using Shared.Models.Construction;

namespace Calratec.CandideUI.UserControls;

public class ResourceRequirementsControl : CandideUiContainerSingleItem
{
    private readonly CandideGrid _grid;
    private readonly CandideErrorTextWrapper _errorTextWrapper;

    /// <summary>
    /// Used as the divisor for cell placement, so a rebuild is skipped while it is zero.
    /// </summary>
    private int _columnCount = 3;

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
            ResourceRequirementChanged();
        }
    }

    private ConstructionMaterialsAggregate _resourceRequirement;

    public ConstructionMaterialsAggregate ResourceRequirement
    {
        get => _resourceRequirement;
        set
        {
            if (value == _resourceRequirement)
            {
                return;
            }
            _resourceRequirement = value;
            ResourceRequirementChanged();
        }
    }

    private ConstructionMaterialsAggregate _availableResources;
    public ConstructionMaterialsAggregate AvailableResources
    {
        get => _availableResources;
        set
        {
            if (value == _availableResources)
            {
                return;
            }
            _availableResources = value;
            // Setting the value to null leaves the loading state as it is, and only a non-null
            // value ends it.
            if (_availableResources != null)
            {
                _errorTextWrapper.FinishedLoading();
            }
            AvailableResourcesChanged();
        }
    }

    public delegate void RequirementsMetChangedEvent(bool requirementsMet);
    public event RequirementsMetChangedEvent RequirementsMetChanged;
    
    private bool _requirementsMet;

    /// <summary>
    /// Keyed by resource id so the availability pass can find the required amount and update each
    /// cell's label in place.
    /// </summary>
    private readonly Dictionary<string, MaterialRequirementDisplay> _displays = new();
    public bool RequirementsMet
    {
        get => _requirementsMet;
        // Subscribers are told only when the combined result flips, not on every recompute.
        private set
        {
            if (value == _requirementsMet)
            {
                return;
            }
            _requirementsMet = value;
            RequirementsMetChanged?.Invoke(_requirementsMet);
        }
    }
    
    public ResourceRequirementsControl() : base()
    {
        _grid = new CandideGrid();
        // The wrapper takes the grid as its content and becomes the control's only child, so
        // errors and loading are handled around the whole grid.
        _errorTextWrapper = new CandideErrorTextWrapper(_grid);
        SetChild(_errorTextWrapper);
    }

    private void ResourceRequirementChanged()
    {
        // A zero column count would make the modulo and division below fail, so the old cells are
        // kept as they are.
        if (ColumnCount == 0)
        {
            return;
        }
        
        _grid.ClearChildren();
        _displays.Clear();
        
        // A null requirement leaves an empty grid and no displays, after the old cells are
        // cleared.
        if (_resourceRequirement == null)
        {
            return;
        }
        
        var index = 0;
        
        foreach (var (resource, amount) in _resourceRequirement.MaterialAmounts)
        {
            // Zero amounts still use up a cell position, so that cell stays blank: with 3 columns
            // and amounts A=5, B=0, C=2, A goes to column 0 and C to column 2 of row 0.
            if (amount == 0)
            {
                index++;
                continue;
            }
            var display = new MaterialRequirementDisplay
            {
                GridColumn = index % ColumnCount,
                GridRow = index / ColumnCount,
                Margin = new CandideThickness(2),
                GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Right
            };
            var resourceDataModel = ConstructionResourcesDataBase.GetConstructionResourceOrMissing(resource);
            display.Icon.Icon = resourceDataModel.Icon;
            // The tooltip labels are built each time the tooltip is asked for, from the resource's
            // name and description.
            display.GetTooltipContent = () =>
            [
                new CandideTextLabel
                {
                    StringId = resourceDataModel.Name,
                    TextColor = StyleHelper.TextYellowColor
                },
                new CandideTextLabel
                {
                    StringId = resourceDataModel.Description,
                    Wrap = true
                }
            ];
            _displays.Add(resource, display);
            _grid.AddChild(display);
            index++;
        }
        // Availability is recomputed here, so new displays show their amounts right away.
        AvailableResourcesChanged();
        // The cell count may have changed, so the layout must be measured again.
        InvalidateMeasure();
    }

    private void AvailableResourcesChanged()
    {
        // Without a requirement there is nothing to compare, so the result is reported as not met.
        if (_resourceRequirement == null)
        {
            WarningHelper.Warning("ResourceRequirementsControl: ResourceRequirement is not set.");
            RequirementsMet = false;
            return;
        }
        var allRequirementsMet = true;
        
        foreach (var (resource, display) in _displays)
        {
            // Every key in _displays was taken from MaterialAmounts during the rebuild, so this
            // lookup matches a shown cell.
            var required = _resourceRequirement.MaterialAmounts[resource];
            // With no availability data only the required amount is shown, and the requirement
            // counts as not met.
            if (_availableResources == null)
            {
                display.Label.Text = $"{required}";
                display.Label.TextColor = StyleHelper.TextNormalColor;
                allRequirementsMet = false;
                continue;
            }
            
            var available = _availableResources.GetAmountForResource(resource);
            display.Label.Text = $"{available}/{required}";
            // For example, available 3 and required 5 shows "3/5" in the normal colour and clears
            // allRequirementsMet, while 5/5 turns green.
            var requirementMet = available >= required;
            display.Label.TextColor = requirementMet ? StyleHelper.TextGreenColor : StyleHelper.TextNormalColor;
            
            if (!requirementMet)
            {
                allRequirementsMet = false;
            }
        }

        // A requirement with no non-zero amounts leaves no displays, so the result is true.
        RequirementsMet = allRequirementsMet;
    }

    public void DisplayErrorMessage(string message)
    {
        _errorTextWrapper.ShowError(message);
    }

    public void ResetErrorMessage()
    {
        _errorTextWrapper.ShowingError = false;
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        Child?.Draw(context);
    }
}
