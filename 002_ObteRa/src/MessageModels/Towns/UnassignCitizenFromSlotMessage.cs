/*
 * Takes a citizen off a slot and names the building that holds the slot.
 */
namespace ObteRa.MessageModels.Towns;

public class UnassignCitizenFromSlotMessage
{
    public Guid CitizenId;
    public Guid SlotId;
    public Guid BuildingId;
}
