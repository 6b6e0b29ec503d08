/*
 * List entry that acts as one option in a radio group. It holds an icon with a label, plus a small
 * status icon in a right-aligned stack at the top, all inside one panel. LockWhenToggledOn stops a
 * click from turning it off again. When it turns on, it clears every other CandideRadioListItem in
 * the same multi-item parent.
 */
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Tooltip;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components.Buttons;

public class CandideRadioListItem : CalratecListBase, ITooltipContent
{
    private readonly TranslationCenteredIconLabel _iconLabel;
    /// <summary>
    /// Protected so subclasses can add more content to the same panel.
    /// </summary>
    protected readonly CandidePanel MainPanel;

    public string Icon
    {
        get => _iconLabel.Icon;
        set => _iconLabel.Icon = value;
    }

    public string Text
    {
        get => _iconLabel.Text;
        set
        {
            if(_iconLabel.Text == value) { return;}
            _iconLabel.Text = value;
        }
    }

    public Color TextColor
    {
        get => _iconLabel.TextColor;
        set => _iconLabel.TextColor = value;
    }

    public string ExtraIcon
    {
        get => _extraIcon.Icon;
        set => _extraIcon.Icon = value;
    }

    /// <summary>
    /// Right- and top-aligned and raised one unit with Top -1, so the extra icon sits in the
    /// panel's top-right corner.
    /// </summary>
    private readonly CalratecHorizontalStackPanel _iconStatusPanel = new CalratecHorizontalStackPanel()
    {
        HorizontalAlignment = HorizontalAlignment.Right,
        VerticalAlignment = VerticalAlignment.Top,
        Top = -1
    };
    private readonly CandideIcon _extraIcon = new CandideIcon(IconFlag.Size16);

    public CandideRadioListItem(string iconId, int width) : this(iconId, IconSet.DefaultIconFlag, width)
    {
    }

    public CandideRadioListItem(string iconId, IconFlag sizeFlag, int labelWidth)
    {
        Padding = new CandideThickness(2, 2, 6, 3);

        HorizontalAlignment = HorizontalAlignment.Stretch;
        // Once on, the item stays on until another item's ToggledOn handler clears it.
        LockWhenToggledOn = true;

        MainPanel = new CandidePanel()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch
        };

        _iconLabel = new TranslationCenteredIconLabel(sizeFlag, labelWidth)
        {
            Icon = iconId,
        };

        _iconStatusPanel.AddChild(_extraIcon);

        MainPanel.AddChild(_iconLabel);
        MainPanel.AddChild(_iconStatusPanel);

        ToggledOn += (sender, args) =>
        {
            // Outside a multi-item container there are no siblings to clear, so the handler does
            // nothing.
            if (Parent is not CandideUiContainerMultipleItems parent) { return; }
            foreach (var child in parent.ChildrenEnumerable)
            {
                // Only other radio items are touched; other child types and this item are skipped.
                // For example, with items A, B and C and B on, turning on C clears B.
                if (child is CandideRadioListItem radioButton && radioButton != this)
                {
                    radioButton.IsToggled = false;
                }
            }
        };
        // MainPanel is the sole child; the label and status stack were added to it above.
        SetChild(MainPanel);
    }
}
