/*
 * Button holding one combined icon-and-label control, centered inside its padding. Icon, Text and
 * StringId all forward to that control. Disabling the button dims only the icon, not the text.
 */
using Calratec.CandideUI.Containers;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared.Text;

namespace Calratec.CandideUI.Components.Buttons;

public class CandideIconLabelButton : CandideButtonBase
{
    private readonly TranslationCenteredIconLabel _iconLabel;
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
            // Skips the assignment when the text is already equal.
            if(_iconLabel.Text == value) { return;}
            _iconLabel.Text = value;
        }
    }
    public StringId StringId
    {
        get => _iconLabel.StringId;
        set => _iconLabel.StringId = value;
    }

    /// <summary>
    /// The int is the label width; the icon uses the default size flag.
    /// </summary>
    public CandideIconLabelButton(string iconId, int? width) : this(iconId, IconSet.DefaultIconFlag, width)
    {
    }

    public CandideIconLabelButton(string iconId, IconFlag sizeFlag = IconSet.DefaultIconFlag, int? labelWidth = null)
    {
        Padding = new CandideThickness(2, 2, 8,3);

        _iconLabel = new TranslationCenteredIconLabel(sizeFlag, labelWidth)
        {
            Icon = iconId,
            HorizontalAlignment = HorizontalAlignment.Center,
            TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center
        };

        SetChild(_iconLabel);
    }

    public override bool Enabled
    {
        get => base.Enabled;
        set
        {
            base.Enabled = value;
            // Only the inner icon's opacity changes; the label text keeps its normal look when
            // disabled.
            _iconLabel.CandideIcon.Opacity = Enabled ? 1f : 0.5f;
        }
    }
}
