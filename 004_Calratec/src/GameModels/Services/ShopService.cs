/*
 * Sends sell and buy requests to the server on fixed shop routes; no response is awaited and no
 * result is handled here.
 */
using Calratec.GameModels.Controllers;
using Calratec.Multiplayer.Network;
using ObteRa.MessageModels.Shop;

namespace Calratec.GameModels.Services
{
    public static class ShopService
    {
        public static void Send_SellItem(SellItemMessage msg)
        {
            NetworkManager.SendMessage("shop-sell-item", msg);
        }

        public static void Send_BuyItem(BuyItemMessage msg)
        {
            NetworkManager.SendMessage("shop-buy-item", msg);
        }
    }
}
