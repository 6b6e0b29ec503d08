using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Tutorial;

public struct TutorialDisplayData
{
    public CandideUiElement AttachTarget;
    public Tutorials Tutorial;
    public Vector2? ViewPortPercentageOffset;
    public bool TutorialWindowBlockInput; // Will block input as long as the tutorial is shown.
    public bool PreferCenterWindow;
    public bool IsQuestion; // When questions are turned on in the settings#
}
