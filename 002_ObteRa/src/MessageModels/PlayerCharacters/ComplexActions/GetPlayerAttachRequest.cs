/*
 * Request data: an action id, a target entity and an attach priority.
 */
using Shared.Combat;

namespace ObteRa.MessageModels.PlayerCharacters.ComplexActions;

public class GetPlayerAttachRequest
{
    public int ActionId;
    public Guid TargetEntityId;
    public EntityAttachPriority AttachPriority;
}
