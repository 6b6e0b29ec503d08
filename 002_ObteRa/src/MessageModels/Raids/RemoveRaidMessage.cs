/*
 * Names a raid by its Guid, together with a one-byte message code.
 */
namespace ObteRa.MessageModels.Raids;

public class RemoveRaidMessage
{
    public Guid RaidId;
    public byte Message;
}
