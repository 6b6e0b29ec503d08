using Calratec.CandideUI.UserControls;
using Calratec.GameModels;

namespace Calratec.CandideUI.SkillsAndFavourUi;

/// <summary>
/// The favour tree of the local player's character.
/// </summary>
public class FavoursUserControl : NewFavoursUserControl
{
    public FavoursUserControl() : base(GameState.LocalPlayer.Character.Character)
    {
    }
}
