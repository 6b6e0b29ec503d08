/*
 * Assigns a citizen to a slot and names the building that holds the slot.
 */
namespace ObteRa.MessageModels.Towns;

public class AssignCitizenToSlotMessage
{
    public Guid CitizenId;
    public Guid SlotId;
    public Guid BuildingId;
}
