/*
 * Request data naming a job and a furniture id, with inventory deltas.
 */
using ObteRa.MessageModels.Inventories;

namespace ObteRa.MessageModels.Jobs;

public class GetTryCraftFurnitureMessage
{
    public Guid JobId;
    public string FurnitureId;
    public InventoryApplyManyDeltaMessage InventoryApplyManyDelta;
}
