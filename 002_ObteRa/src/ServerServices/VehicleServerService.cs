using ObteRa.EventBus;
using ObteRa.MessageModels.Vehicles;
using ObteRa.ServerManagers;

namespace ObteRa.ServerServices;

/// <summary>
/// A player's client drives a vehicle: it gets in and out, steers it and uses its action
/// (VehicleServerManager, which keeps who drives each vehicle).
/// </summary>
public static class VehicleServerService
{
    [EventBus("vehicle-enter")]
    public static void OnReceive_EnterVehicle(EnterVehicleMessage message)
    {
        VehicleServerManager.TryEnterVehicle(message.VehicleEntityId, message.EnterringEntityId);
    }

    [EventBus("vehicle-leave")]
    public static void OnReceive_LeaveVehicle(LeaveVehicleMessage message)
    {
        VehicleServerManager.TryLeaveVehicle(message.VehicleEntityId, message.LeavingEntityId);
    }

    [EventBus("vehicle-update")]
    public static void OnReceive_UpdateVehicle(UpdateVehicleMessage message)
    {
        VehicleServerManager.UpdateVehicle(message.EntityId, message.DriverEntityId.GetValueOrDefault(), message.Value1, message.Value2, message.VehicleMode);
    }

    [EventBus("vehicle-use-action")]
    public static void OnReceive_UseVehicleAction(UseVehicleActionMessage message)
    {
        VehicleServerManager.UseVehicleAction(message.VehicleEntityId, message.DriverEntityId, message.Action, message.Args);
    }
}
