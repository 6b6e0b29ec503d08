/*
 * Asks a carrier entity to attach a target entity at a priority. The response returns a corrected
 * request.
 */
using Shared.Combat;

namespace ObteRa.MessageModels.Entities.Carrier;

public class AttachEntityRequest
{
    public Guid CarrierEntityId;
    public Guid TargetEntityId;
    public EntityAttachPriority AttachPriority;
}

public class AttachEntityResponse
{
    public AttachEntityRequest CorrectedRequest;
}
