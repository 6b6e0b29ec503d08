/*
 * Message data naming an entity and an aura to remove, with an optional instance type id.
 */
namespace ObteRa.MessageModels.Auras;

public class RemoveAuraFromEntity
{
    public Guid EntityId;
    public string AuraId;
    public string? InstanceTypeId;
}
