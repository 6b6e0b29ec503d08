/*
 * Detaches from a carrier entity, optionally at a given position.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Entities.Carrier;

public class DetachEntityMessage
{
    public Guid CarrierEntityId;
    public Vector3? DetachPosition;
}
