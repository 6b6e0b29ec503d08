/*
 * Removes an entity, with removal info and a damage result.
 */
using Shared.Combat;
using Shared.Entity;

namespace ObteRa.MessageModels.Entities;

public class RemoveEntityMessage
{
    public Guid EntityId;
    public EntityRemoveInfo EntityRemoveInfo;
    public DamageResult DamageResult;
}
