using Shared.Models.Player;

namespace ObteRa.Models.Player;

/// <summary>
/// A character that a player plays on the server, while the player is logged in.
/// </summary>
public class ServerPlayerCharacter
{
    public PlayerCharacterModel Character = new();

    public int PlayerId => Character.PlayerId;
}
