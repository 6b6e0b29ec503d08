/*
 * Two value types that pair an item or resource id with a count; a default instance has a null id
 * and an amount of zero.
 */
namespace Shared.Models.Items;

public struct ItemAmount
{
    public string ItemId;
    public int Amount;

    public ItemAmount(string itemId, int amount)
    {
        ItemId = itemId;
        Amount = amount;
    }
}

public struct ResourceAmount
{
    public string ResourceId;
    public int Amount;

    public ResourceAmount(string resourceId, int amount)
    {
        ResourceId = resourceId;
        Amount = amount;
    }
}
