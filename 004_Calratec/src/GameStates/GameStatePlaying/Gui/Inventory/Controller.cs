namespace Calratec.GameStates.GameStatePlaying.Gui.Inventory;

/// <summary>
/// The states a controller's State number takes; a controller that has not started anything is
/// at 0 (the phoenix before it flies or attacks), which the phoenix's fire line reads as inactive.
/// </summary>
public class Controller
{
    public static class StateType
    {
        public const int Inactive = 0;
    }
}
