/*
 * Cheat message data carrying a single byte type value.
 */
namespace ObteRa.MessageModels.Players;

public class PlayerDieCheatMessage
{
    public byte Type;
}
