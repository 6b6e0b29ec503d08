/*
 * Names a town and the citizen that should be taken out of it.
 */
namespace ObteRa.MessageModels.Towns;

public class RemoveCitizenFromTownMessage
{
    public Guid TownId;
    public Guid CitizenId;
}
