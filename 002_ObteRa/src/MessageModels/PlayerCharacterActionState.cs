using Microsoft.Xna.Framework;
using ObteRa.MessageModels.PlayerCharacters.ComplexActions;
using ObteRa.ServerServices;

namespace ObteRa.MessageModels;

/// <summary>
/// What a player is doing, as the server hands it to the other players: the movement keys held
/// and one action with its arguments. Which arguments an action uses depends on ActionType.
/// </summary>
public class PlayerCharacterActionState
{
    public int PlayerId;
    public PlayerCharacterMovementState MovementState;
    public int ActionType;
    public int IntArg1;
    public float FloatArg1;
    public float FloatArg2;
    public float FloatArg3;
    public Guid? GuidArg1;
    public Vector3 Vector3Arg1;
    public PlacingStateParametersMessage? PlacingArg1;
}
