/*
 * Button showing only a centered translated text label of fixed width, with Text and StringId
 * forwarded to that label.
 */
using Calratec.CandideUI.Containers;
using Shared.Text;

namespace Calratec.CandideUI.Components.Buttons;

public class CandideLabelButton : CandideButtonBase
{
    public readonly TranslationCenteredTextLayout Label;

    public string Text
    {
        get => Label.Text;
        set
        {
            if(Label.Text == value) { return;}
            Label.Text = value;
        }
    }

    public StringId StringId
    {
        get => Label.StringId;
        set => Label.StringId = value;
    }

    public CandideLabelButton(int width, int? height = null)
    {
        Padding = new CandideThickness(2, 2, 6, 2);
        // The height defaults to 18 when null is passed.
        Label = new TranslationCenteredTextLayout(width, height ?? 18)
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
        };

        SetChild(Label);
    }
}
