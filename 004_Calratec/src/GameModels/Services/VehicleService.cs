/*
 * Sends vehicle actions to the server: entering, leaving, updating and using a vehicle action.
 * Each goes as a fire-and-forget message on its own topic, and nothing here changes local state.
 */
using Calratec.Multiplayer.Network;
using ObteRa.MessageModels.Vehicles;

namespace Calratec.GameModels.Services;

public static class VehicleService
{

	public static void Send_EnterVehicle(EnterVehicleMessage msg)
	{
		NetworkManager.SendMessage("vehicle-enter", msg);  
	}

	public static void Send_LeaveVehicle(LeaveVehicleMessage msg)
	{
		NetworkManager.SendMessage("vehicle-leave", msg);
	}

	public static void Send_UpdateVehicle(UpdateVehicleMessage msg)
	{
		NetworkManager.SendMessage("vehicle-update", msg);
	}

	public static void Send_VehicleUseAction(UseVehicleActionMessage msg)
	{
        NetworkManager.SendMessage("vehicle-use-action", msg);
    }
}
