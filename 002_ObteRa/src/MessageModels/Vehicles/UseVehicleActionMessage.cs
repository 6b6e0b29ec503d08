/*
 * A driver asks a vehicle, in a given mode, to run an integer action with optional untyped
 * arguments.
 */
using Shared.Models.Vehicles;

namespace ObteRa.MessageModels.Vehicles;

public class UseVehicleActionMessage
{
    public Guid VehicleEntityId;
    public Guid DriverEntityId;
    public VehicleMode Mode;
    public int Action;
    public object? Args;
}
