/*
 * Shows a grid of color toggle buttons, eight per row, and keeps one selected value, which it
 * reports through the selectedChanged callback. Each button carries its dictionary key as a string
 * Tag. When a button is toggled on, its handler stores that key in _selectedValue.
 * OnToggledOnAction then untoggles every button with a different Tag and reports the value.
 */
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;

namespace Calratec.CandideUI.UserControls
{
    public class ColorSelector : CandidePanel
    {
        private readonly Action<int> _selectedChanged;

        private readonly CandideGrid _grid;

        private int _selectedValue;

        /// <summary>
        /// Set while OnToggledOnAction changes other buttons, so that their toggle handlers return
        /// at once instead of re-entering.
        /// </summary>
        private bool _ignoreToggledActions = false;

        public ColorSelector(Dictionary<int, Color> colorValues, int defaultSelected, Action<int> selectedChanged)
        {
            _selectedChanged = selectedChanged;
            _grid = new CandideGrid();
            _selectedValue = defaultSelected;

            const int maxColumns = 8;
            int index = 0;
            // Buttons are placed in dictionary enumeration order. For example, the tenth entry
            // (index 9) goes to column 1, row 1.
            foreach ((int value, Color color) in colorValues)
            {
                _grid.AddChild(new ColorToggleButton(color)
                {
                    OnToggledOnAction = () =>
                    {
                        if (_ignoreToggledActions)
                        {
                            return;
                        }
                        // Toggling on the value that is already selected does nothing, so the
                        // callback is not raised twice for the same value.
                        if (_selectedValue == value)
                        {
                            return;
                        }
                        _selectedValue = value;
                        OnToggledOnAction();
                    },
                    IsToggled = value == defaultSelected,
                    LockWhenToggledOn = true,
                    Tag = value.ToString(),
                    GridColumn = index % maxColumns,
                    GridRow = index / maxColumns,
                    OnToggledSoundEvent = "event:/interface/main menu/ui_mainmenu_click"
                });

                index++;
            }
            AddChild(_grid);
            // Runs once during construction, so selectedChanged receives defaultSelected before
            // any user input, even when no button has that key.
            OnToggledOnAction();
        }

        private void OnToggledOnAction()
        {
            _ignoreToggledActions = true;
            var key = _selectedValue.ToString();
            foreach (ColorToggleButton child in _grid.ChildrenEnumerable)
            {
                if (child.Tag != key)
                {
                    child.IsToggled = false;
                }
            }
            _selectedChanged(_selectedValue);
            _ignoreToggledActions = false;
        }

        /// <summary>
        /// Matches buttons by Tag, the string form of the key, and only sets the matching button to
        /// toggled. If no key matches, nothing changes. _selectedValue and the other buttons change
        /// only through that button's toggle-on handler.
        /// </summary>
        public void SetColor(int index)
        {
            var key = index.ToString();
            foreach (ColorToggleButton child in _grid.ChildrenEnumerable)
            {
                if (child.Tag == key)
                {
                    child.IsToggled = true;
                }
            }
        }
    }
}
