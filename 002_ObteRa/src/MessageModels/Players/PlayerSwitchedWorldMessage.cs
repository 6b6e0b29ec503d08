/*
 * Message data: a player number and the world id switched to.
 */
namespace ObteRa.MessageModels.Players;

public class PlayerSwitchedWorldMessage
{
    public int PlayerId;
    public Guid NewWorldId;
}
