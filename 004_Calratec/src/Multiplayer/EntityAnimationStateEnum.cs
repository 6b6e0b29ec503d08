namespace Calratec.Multiplayer;

/// <summary>
/// The states of a player character's controller (AbstractController.State) that the players' data
/// sync reads: a falling character keeps its own position until it lands.
/// </summary>
public static class EntityAnimationStateEnum
{
    public const int Fall = 0;
}
