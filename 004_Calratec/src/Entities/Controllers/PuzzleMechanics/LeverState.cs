namespace Calratec.Entities.Controllers.PuzzleMechanics;

/// <summary>
/// A lever's state as the server's lever controllers set it (ServerLeverController.States): off,
/// on (extended), pulled back after being switched on or off, waiting for its first update, and
/// missing its rod while on or off.
/// </summary>
public enum LeverState
{
    Off = 0,
    Extended = 1,
    Retracted = 2,
    ResetRetracted = 3,
    WaitingForUpdate = 4,
    ShowMissing = 5,
    ShowMissingU = 6,
}
