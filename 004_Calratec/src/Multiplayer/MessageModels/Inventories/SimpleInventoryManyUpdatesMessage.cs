/*
 * Declares a message type that carries no fields at all.
 */
namespace ObteRa.MessageModels.Inventories;

public class SimpleInventoryManyUpdatesMessage
{
}
