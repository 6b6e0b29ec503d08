/*
 * A shop record: id, offered item ids, biome category, merchant level and flag.
 */
namespace Shared.Models.Shops;

public class Shop
{
    public required string Id;
    public string[] ItemIds;
    public string BiomeCategory;
    public int MerchantLevel;
    public bool ExtraGoodsWorship;
}
