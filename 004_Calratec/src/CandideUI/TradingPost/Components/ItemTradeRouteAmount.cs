/*
 * Trade route item amounts; Type says whether DataId names a resource or an item, and only the
 * first struct carries SearchName.
 */
namespace Calratec.CandideUI.TradingPost.Components;

public struct ItemTradeRouteAmount
{
    public ItemType Type;
    public string DataId;
    public int Amount;
    public string SearchName;
}

public struct ItemTradeRouteUserAmount
{
    public ItemType Type;
    public string DataId;
    public int Amount;
}

public enum ItemType
{
    Resource,
    Item
}
