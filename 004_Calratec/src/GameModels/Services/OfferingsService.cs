/*
 * Sends offering hand-ins and citizen sacrifices to the server on gods routes, and passes the
 * server's current offerings into OfferingsManager through an EventBus handler; sending alone
 * changes no local offerings.
 */
namespace Calratec.GameModels.Services;

using Calratec.GameModels.Managers;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels.Gods;

public static class OfferingsService
{
    public static void Send_HandInOffering(HandInOfferingMessage msg)
    {
        NetworkManager.SendMessage("gods-hand-in-offering", msg);
    }

    public static void Send_SacrificeCitizen(SacrificeCitizenMessage msg)
    {
        NetworkManager.SendMessage("gods-sacrifice-citizen", msg);
    }

    [EventBus("gods-update-current-offerings")]
    static void OnReceive_UpdateCurrentOfferings(UpdateCurrentOfferingsMessage msg)
    {
        OfferingsManager.SynchCurrentOfferings(msg.Offerings);
    }
}
