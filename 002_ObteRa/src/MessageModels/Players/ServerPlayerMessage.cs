/*
 * Pairs a player's numeric id with its server model; GetFullGameStateResponse sends an array of
 * these.
 */
namespace ObteRa.MessageModels.Players;

public class ServerPlayerMessage
{
    public int PlayerId;
    public ServerPlayerModel Model;
}
