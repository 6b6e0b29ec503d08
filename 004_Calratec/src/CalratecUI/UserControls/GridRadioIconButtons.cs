/*
 * Places icon toggle buttons side by side, one grid column each, in the order they are added. They
 * behave as a radio group: turning one on silently turns every other button off and records its
 * icon in SelectedIcon.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using DorleZa.Shared.Graphics;
using Calratec.CandideUI;

namespace Calratec.CalratecUI.UserControls;

public class GridRadioIconButtons : CandideGrid
{
    /// <summary>
    /// Next free grid column, which grows by one with each AddButton.
    /// </summary>
    private int _currentIndex;
    public string SelectedIcon;
    public GridRadioIconButtons()
    {
        HorizontalAlignment = HorizontalAlignment.Stretch;
    }

    public void AddButton(string icon, IconFlag sizeFlag, bool defaultSetToggled = false, Action<IconToggleButton> toggledOn = null)
    {
        IconToggleButton btn = new IconToggleButton(icon, sizeFlag)
        {
            GridColumn = _currentIndex,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            CandideIcon = { HorizontalAlignment = HorizontalAlignment.Center },
            Padding = new CandideThickness(2, 2, 2, 3),

            LockWhenToggledOn = true,
        };
        // A default toggle is set silently, so it neither turns the other buttons off nor runs
        // toggledOn. SelectedIcon is therefore set here directly.
        if (defaultSetToggled)
        {
            SelectedIcon = icon;
            btn.SetToggleSilent(defaultSetToggled);
        }

        // Subscribed before the caller's handler, so SelectedIcon is already updated when
        // toggledOn runs.
        btn.ToggledOn += OnToggledOnAction;

        if (toggledOn is not null)
        {
            btn.ToggledOn += (_, _) => { toggledOn(btn); };
        }

        AddChild(btn, false);

        ++_currentIndex;
    }
    

    private void OnToggledOnAction(object sender, EventArgs e)
    {
        if (sender is not IconToggleButton btn)
        {
            return;
        }

        SelectedIcon = btn.Icon;
        foreach (var child in Children)
        {
            if (child is IconToggleButton toggleButton && child != btn)
            {
                toggleButton.SetToggleSilent(false);
            }
        }
    }
}
