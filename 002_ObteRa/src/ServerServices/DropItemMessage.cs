/*
 * Read by SimpleInventoryServerService's drop handler, which passes a DropAmount of zero or less
 * on as null and turns Direction into a velocity.
 */
namespace ObteRa.ServerServices;

public class DropItemMessage
{
    public Guid InventoryId;
    public Guid ItemInstanceId;
    public int DropAmount;
    public float Direction;
}
