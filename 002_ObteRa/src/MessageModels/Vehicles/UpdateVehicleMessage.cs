/*
 * Gives a vehicle entity's state: an optional driver entity, its mode, and two unnamed float
 * values.
 */
using Shared.Models.Vehicles;

namespace ObteRa.MessageModels.Vehicles;

public class UpdateVehicleMessage
{
    public Guid EntityId;
    public Guid? DriverEntityId;
    public VehicleMode VehicleMode;
    public float Value1;
    public float Value2;
}
