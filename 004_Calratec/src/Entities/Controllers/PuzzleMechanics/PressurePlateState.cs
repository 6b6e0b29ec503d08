namespace Calratec.Entities.Controllers.PuzzleMechanics;

/// <summary>
/// The states the server sets on a pressure plate, numbered as its server controller's States.
/// </summary>
public enum PressurePlateState
{
    Off = 0,
    On = 1,
}
