/*
 * Lays out one MaterialRequirementDisplay per visible construction resource id in a grid wrapped
 * by an error text wrapper. Rebuilding the displays and filling in amounts are separate steps. The
 * constructor and ColumnCount rebuild the grid. Assigning AvailableResources writes each
 * resource's amount into its display's label and ends the wrapper's loading state when the value
 * is non-null.
 */
using System.Collections.Generic;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Models.Construction;
using Shared.Text;

namespace Calratec.CandideUI.UserControls
{
    /// <summary>
    /// A grid of construction resources with their available amounts.
    /// </summary>
    public class ResourceDisplayControl : CandideUiContainerSingleItem
    {
        /// <summary>
        /// The array order sets grid placement, filling each row before wrapping.
        /// </summary>
        private readonly string[] _visibleResources;
        private readonly CandideGrid _grid;
        private readonly CandideErrorTextWrapper _errorTextWrapper;
        /// <summary>
        /// Keyed by resource id, so the id list must not contain duplicates because Dictionary.Add
        /// throws on a repeated key.
        /// </summary>
        private readonly Dictionary<string, MaterialRequirementDisplay> _displays = new();

        private int _columnCount = 3;
        /// <summary>
        /// Number of columns items are placed in, everything else is row-wrapped.
        /// </summary>
        public int ColumnCount
        {
            get => _columnCount;
            set
            {
                if (value == _columnCount) return;
                _columnCount = value;
                DisplaysChanged();
            }
        }

        private ConstructionMaterialsAggregate _availableResources;
        /// <summary>
        /// Controls what amounts are shown.
        /// </summary>
        public ConstructionMaterialsAggregate AvailableResources
        {
            get => _availableResources;
            set
            {
                // The reference check means reassigning the same aggregate after mutating it does
                // not refresh the labels.
                if (value == _availableResources) return;
                _availableResources = value;
                // A null value keeps the loading state and leads to a warning in
                // AvailableResourcesChanged.
                if (_availableResources != null) _errorTextWrapper.FinishedLoading();
                AvailableResourcesChanged();
            }
        }

        public ResourceDisplayControl(string[] visibleResources)
        {
            _visibleResources = visibleResources;
            _grid = new CandideGrid();
            _errorTextWrapper = new CandideErrorTextWrapper(_grid);
            SetChild(_errorTextWrapper);
            DisplaysChanged();
        }

        private void DisplaysChanged()
        {
            // A zero column count skips the rebuild, which avoids modulo and division by zero, and
            // keeps the existing displays.
            if (ColumnCount == 0) return;

            _grid.ClearChildren();
            _displays.Clear();
            int id = 0;
            foreach (var resourceId in _visibleResources)
            {
                ConstructionResourceDataModel resource = ConstructionResourcesDataBase.GetConstructionResourceOrMissing(resourceId);
                MaterialRequirementDisplay display = new MaterialRequirementDisplay()
                {
                    GridColumn = id % ColumnCount,
                    GridRow = id / ColumnCount,
                    Margin = new CandideThickness(2),
                    GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Right,
                    Width = 50
                };
                display.Icon.Icon = resource.Icon;

                display.GetTooltipContent = () =>
                [
                    new CandideTextLabel { StringId = resource.Name, TextColor = StyleHelper.TextYellowColor },
                    new CandideTextLabel { StringId = resource.Description, Wrap = true},
                ];

                _displays.Add(resourceId, display);
                _grid.AddChild(display);
                id++;
            }
            // A re-measure is needed because the grid's children were replaced.
            InvalidateMeasure();
        }

        private void AvailableResourcesChanged()
        {
            if (_availableResources == null)
            {
                WarningHelper.Warning($"{nameof(ResourceDisplayControl)}: {nameof(AvailableResources)} is not set.");
                return;
            }

            foreach (var resource in _displays)
            {
                // Amounts come from the aggregate by resource id, and each one replaces the label
                // text of the matching display.
                int resAmount = _availableResources.GetAmountForResource(resource.Key);
                resource.Value.Label.Text = resAmount.ToString();
            }
        }

        public void DisplayErrorMessage(string message)
        {
            _errorTextWrapper.ShowError(message);
        }

        public void ResetErrorMessage()
        {
            // Hides the error without marking loading as finished.
            _errorTextWrapper.ShowingError = false;
        }

        /// <summary>
        /// Draws only the single child, the error wrapper around the grid.
        /// </summary>
        protected override void InternalDraw(UiRenderContext context)
        {
            Child?.Draw(context);
        }
    }
}
