namespace Calratec.Entities.Controllers.PuzzleMechanics;

/// <summary>
/// The states the server sets on a black trap of the vulcan temple: off (standing) and on
/// (smashed and hidden).
/// </summary>
public enum BlackTrapState
{
    Off = 0,
    On = 1,
}
