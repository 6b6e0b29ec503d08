/*
 * List entry for a recipe: a toggleable item whose main panel holds an icon label plus a small
 * status panel in the top-right corner with an extra icon. The public properties forward to the
 * label and the icons, so callers set the main icon, icon flags, text or string id, text color and
 * extra icon without reaching into the children. Disabling the item dims its main icon.
 */
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Holder;
using ObteRa;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using DorleZa.Shared.Graphics;
using Shared.Text;
using Shared;

namespace Calratec.CandideUI.JobUiNew.Components;

public class CandideRecipeListItem : CalratecListBase
{
    private readonly TranslationCenteredIconLabel _iconLabel;
    public readonly CandidePanel MainPanel;
    public string Icon
    {
        get => _iconLabel.Icon;
        set => _iconLabel.Icon = value;
    }
    public IconFlag IconFlags
    {
        get => _iconLabel.CandideIcon.IconFlags;
        set => _iconLabel.CandideIcon.IconFlags = value;
    }
    public string Text
    {
        get => _iconLabel.Text; set
        {
            // Setting the same text again returns early without writing to the label.
            if (_iconLabel.Text == value) return;
            _iconLabel.Text = value;
        }
    }
    public StringId StringId
    {
        get => _iconLabel.StringId; set
        {
            _iconLabel.StringId = value;
        }
    }
    public Color TextColor { get => _iconLabel.TextColor; set => _iconLabel.TextColor = value; }
    public string ExtraIcon
    {
        get => _extraIcon.Icon;
        set => _extraIcon.Icon = value;
    }
    /// <summary>
    /// The status panel and the extra icon are field initializers, so both exist before the
    /// constructor body adds the icon to the panel.
    /// </summary>
    private readonly CalratecHorizontalStackPanel _iconStatusPanel = new(){HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top, Top = -1};
    protected readonly CandideIcon _extraIcon = new(IconFlag.Size24AndLower);

    public override bool Enabled
    {
        get => base.Enabled; set
        {
            base.Enabled = value;
            // Disabling sets only the main icon's opacity to 0.5. The extra icon and the text keep
            // their opacity.
            if (value)
            {
                _iconLabel.CandideIcon.Opacity = 1;
            }
            else
            {
                _iconLabel.CandideIcon.Opacity = 0.5f;
            }
        }
    }

    public CandideRecipeListItem(string iconId, IconFlag sizeFlag = IconSet.DefaultIconFlag, int? labelWidth = null)
    {
        Padding = new (2, 2, 6, 3);
        // Once toggled on, the item is locked, and toggling plays the navigate sound event.
        LockWhenToggledOn = true;
        OnToggledSoundEvent = "event:/interface/navigate";
        MainPanel = new CandidePanel(){HorizontalAlignment = HorizontalAlignment.Stretch};
        _iconLabel = new TranslationCenteredIconLabel(sizeFlag, labelWidth){Icon = iconId};
        _iconStatusPanel.AddChild(_extraIcon);
        MainPanel.AddChild(_iconLabel);
        // The status panel shares MainPanel with the label and is aligned top-right, one pixel
        // higher than the panel's top.
        MainPanel.AddChild(_iconStatusPanel);
        SetChild(MainPanel);
    }
}
