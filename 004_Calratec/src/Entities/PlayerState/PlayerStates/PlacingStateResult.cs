namespace Calratec.Entities.PlayerState.PlayerStates;

public enum PlacingStateResult
{
    Success,
    Aborted
}
