/*
 * Carries only the Guid of the world being asked about.
 */
namespace ObteRa.MessageModels.Worlds;

public class GetWorldOwnerRequest
{
    public Guid WorldId;
}
