/*
 * Holds shop definitions in a static map keyed by id and filled by AddData. One lookup returns
 * null for a null or unknown id. The other returns the shared MissingShop fallback and warns only
 * when a non-null id is not found.
 */
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using Shared.Models.Shops;

namespace Shared.Data;

public static class ShopDataBase
{
    public static readonly Dictionary<string, Shop> ShopDataMap = new Dictionary<string, Shop>();
    public static readonly Shop MissingShop = new Shop
    {
        Id = "error",
        ItemIds = ["material:flint_shard"]
    };


    public static void AddData(List<Shop> shops)
    {
        foreach (Shop data in shops)
        {
            // TryAdd keeps the first shop loaded for an id, and later duplicates are dropped
            // without a warning.
            ShopDataMap.TryAdd(data.Id, data);
        }
    }

    public static Shop? GetShopOrNull(string? id)
    {
        if (id != null && ShopDataMap.TryGetValue(id, out Shop? settings))
            return settings;

        return null;
    }

    public static Shop GetShopOrMissing(string? id)
    {
        if (id == null)
            return MissingShop;

        if (ShopDataMap.TryGetValue(id, out Shop? settings))
            return settings;
            
        WarningHelper.Warning("Unknown shop: " + id);
        return MissingShop;
    }
}
