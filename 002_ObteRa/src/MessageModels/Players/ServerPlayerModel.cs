using Shared.Models.Player;

namespace ObteRa.MessageModels.Players;

/// <summary>
/// A joined player as the server describes it to the clients.
/// </summary>
public class ServerPlayerModel
{
    public PlayerCharacterModel Character;
}
