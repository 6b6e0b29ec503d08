namespace Calratec.Entities.PlayerState.PlayerStates;

public interface IPlacingStateListener
{
    void OnStateLeft(PlacingStateResult result);
    void OnPlace();
    bool CanKeepPlacing();
}
