/*
 * Tells which entity looted a world item, and how many of its stack are left.
 */
namespace ObteRa.MessageModels.WorldItems;

public class LootWorldItemMessage
{
    public Guid WorldItemId;
    public Guid LootingEntityId;
    public int StackCountRemaining;
}
