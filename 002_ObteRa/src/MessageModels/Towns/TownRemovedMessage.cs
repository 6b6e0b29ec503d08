/*
 * Carries only the id of the town that was removed.
 */
namespace ObteRa.MessageModels.Towns;

public class TownRemovedMessage
{
    public Guid TownId;
}
