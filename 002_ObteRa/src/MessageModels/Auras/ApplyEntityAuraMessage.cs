/*
 * Message data naming an entity, an aura id and the aura state to apply.
 */
using Shared.Aura.State;

namespace ObteRa.MessageModels.Auras;

public class ApplyEntityAuraMessage
{
    public Guid EntityId;
    public string AuraId;
    public AuraBaseState State;
}
