/*
 * Swaps a citizen's slot with a target slot; each slot is named together with the id of its
 * building.
 */
namespace ObteRa.MessageModels.Towns;

public class SwitchCitizenSlotsMessage
{
    public Guid SourceCitizenId;
    public Guid SourceCitizenSlotId;
    public Guid SourceCitizenSlotBuildingId;
    public Guid TargetSlotId;
    public Guid TargetSlotBuildingId;
}
