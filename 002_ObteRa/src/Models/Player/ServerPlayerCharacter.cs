using ObteRa.MessageModels;
using Shared.Models.Player;

namespace ObteRa.Models.Player;

/// <summary>
/// A character that a player plays on the server, while the player is logged in.
/// </summary>
public class ServerPlayerCharacter
{
    public PlayerCharacterModel Character = new();
    /// <summary>
    /// What the player does now (its last action, and the movement keys it holds), for the players
    /// that load it later.
    /// </summary>
    public PlayerCharacterActionState ActionState = new();

    public int PlayerId => Character.PlayerId;
}
