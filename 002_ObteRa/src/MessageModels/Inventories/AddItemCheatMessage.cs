/*
 * Cheat message data: an item id, a count and an optional aura id.
 */
namespace ObteRa.MessageModels.Inventories;

public class AddItemCheatMessage
{
    public string ItemId;
    public int Count;
    public string? AuraId;
}
