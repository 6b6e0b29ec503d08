/*
 * Updates one raid by id with a byte message code, a float progress and a byte raid state.
 */
namespace ObteRa.MessageModels.Raids;

public class UpdateRaidMessage
{
    public Guid RaidId;
    public byte Message;
    public float Progress;
    public byte RaidState;
}
