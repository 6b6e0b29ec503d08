/*
 * Login reply: the player id, the full game state and optional saved aura keys with their states.
 */
using ObteRa.ServerServices;
using Shared.Aura.State;

namespace ObteRa.MessageModels.Players;

public class LoginResponseMessage
{
    public int PlayerId;
    public GetFullGameStateResponse FullGameState;
    public List<(string key, AuraBaseState state)>? SavedAuras;
}
