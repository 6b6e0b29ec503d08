namespace Calratec.CandideUI.JobUiNew.UserControls.SubControls.Citizen;

/// <summary>
/// The eight-way directions a spac display faces (DirectionTo8IntDirection: 0 right, then
/// clockwise on screen), by name.
/// </summary>
public static class AnimationDirection
{
    public const int Down = 2;
}
