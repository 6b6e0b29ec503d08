/*
 * Sends a wild citizen, identified along with its entity id, to the closest town.
 */
using System;

namespace ObteRa.MessageModels.Citizens;

public class SendWildCitizenToClosestTownMessage
{
    public required Guid EntityId;
    public required Guid WildCitizenId;
}
