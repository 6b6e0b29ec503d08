/*
 * Combines a SwapManyItemPositionsMessage with the required id of the equipped item instance.
 */
using ObteRa.MessageModels.Inventories;

namespace ObteRa.MessageModels.Equipment;

public class EquipMessage
{
	public SwapManyItemPositionsMessage Swap;
	public required Guid EquippedItemInstanceId;
}
