/*
 * Message data for a new work order: the job, a new id, the recipe, a repeat flag and optional
 * inventory deltas.
 */
using ObteRa.MessageModels.Inventories;

namespace ObteRa.MessageModels.Jobs;

public class CreateWorkOrderMessage
{
    public Guid JobId;
    public Guid NewGuid;
    public string RecipeId;
    public bool RepeatingWorkOrder;
    public InventoryApplyManyDeltaMessage? InventoryApplyManyDelta;
}
