namespace Calratec.Multiplayer.Services;
/// <summary>
/// Determines what to do when the user wants to exit a game.
/// </summary>
public enum PostGameBehaviour
{
    SaveAndExit,
    Save,
    None
}
