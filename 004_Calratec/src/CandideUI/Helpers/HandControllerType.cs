namespace Calratec.CandideUI.Helpers;

/// <summary>
/// Determines which CandideUI to use for drawing, sprites.
/// </summary>
public enum HandControllerType
{
    Xbox,
    PS,
    BlackNintendo,
    WhiteNintendo
}
