/*
 * Pairs an entity Guid with a list of aura ids and states.
 */
using Shared.Aura.State;

namespace ObteRa.MessageModels.Auras;

public class ReapplyEntityAurasMessage
{
    public Guid EntityId;
    public List<(string id, AuraBaseState state)> Auras = new();
}
