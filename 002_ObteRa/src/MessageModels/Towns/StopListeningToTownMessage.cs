/*
 * Names, by id, the town whose updates the sender stops listening to.
 */
namespace ObteRa.MessageModels.Towns;

public class StopListeningToTownMessage
{
    public Guid TownId;
}
