/*
 * Wraps a single SwapItemPositionsMessage, which is not required and may be left null.
 */
using ObteRa.MessageModels.Inventories;

namespace ObteRa.MessageModels.Equipment;

public class UnequipMessage
{
	public SwapItemPositionsMessage SwapItemPositionsMessage;
}
