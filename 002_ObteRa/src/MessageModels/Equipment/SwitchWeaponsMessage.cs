/*
 * Holds a list of DeltaAction entries; the list is not required and may stay null until assigned.
 */
using Shared.Inventory.DeltaModels;

namespace ObteRa.MessageModels.Equipment;

public class SwitchWeaponsMessage
{
	public List<DeltaAction> Actions;
}
