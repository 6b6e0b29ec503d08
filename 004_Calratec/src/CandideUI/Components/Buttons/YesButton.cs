/*
 * Green icon-and-label button using the "ui:yes" icon, with the label width set by the caller.
 */
namespace Calratec.CandideUI.Components.Buttons;

public class YesButton : CandideIconLabelButton
{
    public YesButton(int labelWidth) : base("ui:yes", labelWidth: labelWidth)
    {
        ButtonStyle = CandideButtonStyle.Green;
    }
}
