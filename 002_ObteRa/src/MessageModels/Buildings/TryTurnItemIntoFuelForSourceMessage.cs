/*
 * Message data naming a source, an inventory slot, the expected item instance and an optional
 * stack amount.
 */
namespace ObteRa.MessageModels.Buildings;

public class TryTurnItemIntoFuelForSourceMessage
{
    public Guid SourceId;
    public Guid InventoryId;
    public int SlotIndex;
    public Guid ExpectedItemInstanceId;
    public int? StackAmount;
}
