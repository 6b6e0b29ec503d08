/*
 * Requests an ordinance from the server and applies it locally only when an apply message with its
 * id comes back; a separate handler syncs the full list of unlocked ordinance ids into
 * OrdinanceManager.
 */
namespace Calratec.GameModels.Services;

using Calratec.GameModels.Managers;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels.Gods;

public static class OrdinancesService
{
    public static void Send_RequestApplyOrdinance(RequestApplyOrdinanceMessage msg)
    {
        NetworkManager.SendMessage("gods-request-apply-ordinance", msg);
    }

    [EventBus("gods-apply-ordinance")]
    static void OnReceive_ApplyOrdinance(ApplyOrdinanceMessage msg)
    {
        OrdinanceManager.SynchApplyOrdinance(msg.OrdinanceId);
    }

    [EventBus("gods-update-unlocked-ordinances")]
    static void OnReceive_UpdateUnlockedOrdinances(UpdateUnlockedOrdinancesMessage msg)
    {
        OrdinanceManager.SynchUnlockedOrdinances(msg.UnlockedOrdinanceIds);
    }
}
