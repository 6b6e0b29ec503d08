/*
 * Names the vehicle entity and the entity that leaves it.
 */
namespace ObteRa.MessageModels.Vehicles;

public class LeaveVehicleMessage
{
    public Guid VehicleEntityId;
    public Guid LeavingEntityId;
}
