/*
 * Six kinds of holder content, from Item at zero to Citizen at five.
 */
namespace Calratec.CandideUI.Components.Holder;

public enum CandideHolderContentType
{
    Item,
    ItemRecipe,
    ShopItem,
    Coin,
    HotBarSlot,
    Citizen
}
