/*
 * Ready-made red-styled buttons using the "ui:no" icon at the 8 size: one with a label of a given
 * width and one with the icon only.
 */
using DorleZa.Shared.Graphics;

namespace Calratec.CandideUI.Components.Buttons;

public class NoIconLabelButton : CandideIconLabelButton
{
    public NoIconLabelButton(int labelWidth) : base("ui:no", IconFlag.Size8, labelWidth)
    {
        ButtonStyle = CandideButtonStyle.Red;
    }
}

public class NoIconButton : CandideIconButton
{
    public NoIconButton() : base("ui:no", IconFlag.Size8)
    {
        ButtonStyle = CandideButtonStyle.Red;
    }
}
