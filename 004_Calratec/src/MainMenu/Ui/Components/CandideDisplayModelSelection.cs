/*
 * A selectable panel that offers a list of choices in a value spinner and reports changes through
 * events. One constructor is for skin parts and can add a colour selector beside the spinner. The
 * other constructor is for player classes and has no colour. Each constructor stores a randomize
 * closure over its own options and spinner, and SetRandom replays that closure. A palette change
 * and a part change both raise OnValueChanged with the current part, so listeners read
 * SelectedPaletteIndex on that same event. A class change raises OnClassValueChanged.
 */
namespace Calratec.MainMenu.Ui.Components;

using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.CandideUI;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Input;
using Calratec.CandideUI.PauseMenuUi;
using Calratec.CandideUI.UserControls;
using Calratec.GameModels.Managers;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Data.DataModels;
using Shared.Text;

public class CandideDisplayModelSelection : CandidePanel
{
    private byte _selectedPaletteIndex;
    private PlayerSkinPart _selected;
    private PlayerClassModel _selectedClass;
    private readonly Action? _randomize;

    public event EventHandler<PlayerSkinPart>? OnValueChanged;
    public event EventHandler<PlayerClassModel>? OnClassValueChanged;

    public byte GetSelectedByte()
    {
        // A null selection gives 0.
        return (byte)(this.Selected?.Id ?? 0);
    }

    public byte SelectedPaletteIndex
    {
        get => _selectedPaletteIndex;
        set
        {
            if (_selectedPaletteIndex == value)
            {
                return;
            }

            _selectedPaletteIndex = value;
            // The event carries the current part, not the palette, so listeners must read
            // SelectedPaletteIndex themselves.
            this.OnValueChanged?.Invoke(this, _selected);
        }
    }

    public PlayerSkinPart Selected
    {
        get => _selected;
        set
        {
            // Assigning the same instance raises no event, so repeated spinner callbacks with an
            // unchanged value stay silent.
            if (_selected == value)
            {
                return;
            }

            _selected = value;
            this.OnValueChanged?.Invoke(this, _selected);
        }
    }

    public PlayerClassModel SelectedClass
    {
        get => _selectedClass;
        set
        {
            if (_selectedClass == value)
            {
                return;
            }

            _selectedClass = value;
            this.OnClassValueChanged?.Invoke(this, _selectedClass);
        }
    }

    public CandideDisplayModelSelection(
        int selectedIndex,
        List<PlayerSkinPart> styles,
        string name,
        Dictionary<int, Color>? colorIndices,
        bool randomIntialColor = false)
    {
        // The selector is built only for a non-empty colour map. Its initial key is either a
        // random key or the map's first key.
        ColorSelector? colorSelector = null;
        if (colorIndices != null && colorIndices.Count > 0)
        {
            int initial = randomIntialColor ? colorIndices.ElementAt(Globals.ParticleRandom.Next(colorIndices.Count)).Key : colorIndices.First().Key;
            colorSelector = new ColorSelector(
                colorIndices,
                initial,
                this.SelectedChanged)
            {
                GridColumn = 1,
                Margin = new CandideThickness(6, 0, 0, 6),
                VerticalAlignment = VerticalAlignment.Bottom
            };
        }

        // No handler can be attached while the constructor runs, so this first assignment notifies
        // nobody. When the list is non-empty, selectedIndex must be a valid index into styles.
        this.Selected = styles.Count == 0 ? null : styles[selectedIndex];
        ValueSpinnerValue<PlayerSkinPart>[] options = styles.Count == 0 ?
            [] :
            styles.Select(style => new ValueSpinnerValue<PlayerSkinPart>
            {
                Name = style.NameKey == null ? (style.Name ?? StringDefinitions.GetString("Ui_Error")) : style.NameKey.Value.GetTranslation(),
                Value = style
            }).ToArray();

        CandideGrid grid = new CandideGrid();
        // The setter lambda pushes spinner changes into Selected. The returned spinner is captured
        // by the randomize closure below, and the random action plays a click before re-rolling.
        CandideUiElement spinnerContainer = CandideUiSettingsHelper.CreateEnumSpinnerSetting(this.Selected, name, options, (s) => this.Selected = s, out CandideValueSpinner<PlayerSkinPart> spinner, this.SetRandomAndPlayClickSound);
        spinnerContainer.GridColumn = 0;
        grid.AddChild(spinnerContainer);
        if (colorSelector != null)
        {
            grid.AddChild(colorSelector);
        }
        this.AddChild(grid);
        // Randomizing goes through spinner.Value so the shown option changes. With no options it
        // leaves the part alone and may still re-roll the colour.
        this._randomize = () =>
        {
            if (options.Length > 0)
            {
                spinner.Value = options[Globals.Random.Next(0, options.Length)];
            }
            // A colour is rolled only when a selector exists, which needs a non-empty map.
            if (colorIndices != null && colorSelector != null)
            {
                var keys = colorIndices.Keys;
                colorSelector.SetColor(keys.ElementAt(Globals.Random.Next(keys.Count)));
            }
        };
    }

    /// <summary>
    /// ColorSelector reports palette keys as int. The key is stored as a byte palette index.
    /// </summary>
    private void SelectedChanged(int value)
    {
        this.SelectedPaletteIndex = (byte)value;
    }

    public CandideDisplayModelSelection(int selectedIndex, List<PlayerClassModel> classes, string name)
    {
        // The same empty and index rules as the skin-part constructor apply, using classes.
        this.SelectedClass = classes.Count == 0 ? null : classes[selectedIndex];
        ValueSpinnerValue<PlayerClassModel>[] options = classes.Count == 0 ?
            [] :
            classes.Select(playerClass => new ValueSpinnerValue<PlayerClassModel>
            {
                Name = playerClass.DisplayName.GetTranslation(),
                Value = playerClass
            }).ToArray();

        CandideUiElement item = CandideUiSettingsHelper.CreateEnumSpinnerSetting(
            this.SelectedClass,
            name,
            options,
            value => this.SelectedClass = value,
            out CandideValueSpinner<PlayerClassModel> spinner,
            this.SetRandomAndPlayClickSound);
        this.AddChild(item);
        // The closure only re-rolls the class, because this variant has no colour.
        this._randomize = () =>
        {
            if (options.Length > 0)
            {
                spinner.Value = options[Globals.Random.Next(0, options.Length)];
            }
        };
    }

    /// <summary>
    /// Does nothing when no randomize closure is set.
    /// </summary>
    public void SetRandom()
    {
        this._randomize?.Invoke();
    }

    /// <summary>
    /// Plays the click before randomizing, and is the action both constructors hand to the
    /// spinner's random control.
    /// </summary>
    public void SetRandomAndPlayClickSound()
    {
        SoundPlayer.PlayEventOneShot("event:/interface/main menu/ui_mainmenu_click");
        this.SetRandom();
    }
}
