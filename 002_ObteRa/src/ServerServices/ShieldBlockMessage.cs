/*
 * Plain data holder with two entity ids and one float amount, and no behavior.
 */
namespace ObteRa.ServerServices;

public class ShieldBlockMessage
{
    public Guid BlockedEntityId;
    public Guid BlockingEntityId;
    public float BlockedAmount;
}
