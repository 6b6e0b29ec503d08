/*
 * Sets the state number of an entity.
 */
using Shared.Combat;

namespace ObteRa.MessageModels.Entities;

public class UpdateEntityStateMessage
{
    public Guid EntityId;
    public required int State;
}
