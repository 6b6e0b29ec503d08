using Shared.Models.Vehicles;

namespace ObteRa.Models;

/// <summary>
/// Who drives a vehicle, how, and which action it runs (none, when it may take one).
/// </summary>
public class VehicleStateModel
{
    public Guid VehicleId;
    public Guid? DriverEntityId;
    public VehicleMode Mode;
    public int? Action;
}
