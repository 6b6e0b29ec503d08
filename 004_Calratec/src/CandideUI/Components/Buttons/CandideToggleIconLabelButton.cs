/*
 * Toggle button with an icon, a translated label and an optional small extra icon on the right,
 * stacked in one panel. It locks once on, so a click cannot turn it back off. Icon, Text and
 * ExtraIcon forward to the child controls.
 */
using Calratec.CandideUI.Containers;
using DorleZa.Shared.Graphics;

namespace Calratec.CandideUI.Components.Buttons;

public class CandideToggleIconLabelButton : CandideToggleButton
{
    public readonly TranslationCenteredIconLabel IconLabel;

    public string Icon
    {
        get => IconLabel.Icon;
        set => IconLabel.Icon = value;
    }

    public string Text
    {
        get => IconLabel.Text;
        set
        {
            if(IconLabel.Text == value) { return;}
            IconLabel.Text = value;
        }
    }

    public string ExtraIcon
    {
        get => _extraIcon.Icon;
        set => _extraIcon.Icon = value;
    }

    #region Elements

    /// <summary>
    /// Right-aligned and vertically centered in the shared panel, so it sits at the panel's right
    /// edge alongside the label.
    /// </summary>
    protected readonly CandideIcon _extraIcon = new CandideIcon(IconFlag.Size16)
    {
        HorizontalAlignment = HorizontalAlignment.Right,
        VerticalAlignment = VerticalAlignment.Center
    };

    #endregion
    #region Functions

    /// <summary>
    /// The int is the label width; the icon uses the default size flag.
    /// </summary>
    public CandideToggleIconLabelButton(string iconId, int? size) : this(iconId, IconSet.DefaultIconFlag, size)
    {
    }

    public CandideToggleIconLabelButton(string iconId, IconFlag sizeFlag, int? labelWidth = null)
    {
        Padding = new CandideThickness(2, 2, 2,2);
        // A click on a button that is on is ignored; only code can turn it off.
        LockWhenToggledOn = true;

        var mainPanel = new CandidePanel()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch
        };

        IconLabel = new TranslationCenteredIconLabel(sizeFlag, labelWidth)
        {
            Icon = iconId,
            LabelPadding = new CandideThickness(0, 0, 4, 0)
        };

        mainPanel.AddChild(IconLabel);
        // Added after the label, so it comes later in the panel's child order.
        mainPanel.AddChild(_extraIcon);

        SetChild(mainPanel);
    }

    #endregion
}
