/*
 * Message data putting an entity into a building's storage, with an optional position for the
 * error case.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Buildings;

public class DepositEntityIntoStorageMessage
{
    public Guid BuildingId;
    public Guid EntityId;
    public Vector3? OnErrorEntityPosition;
}
