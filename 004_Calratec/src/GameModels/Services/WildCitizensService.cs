/*
 * Requests a single wild citizen from the server, with a callback reply and a default timeout of
 * 3. Removal notices from the server are forwarded to WildCitizensController as the whole message.
 */
using System;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels.Citizens.WildCitizens;

namespace Calratec.GameModels.Services;

public static class WildCitizensService
{
    public static GetResponseHandler GetWildCitizen(GetWildCitizenRequest msg, Action<GetWildCitizenResponse> onResponse, Action<byte>? onError = null, float timeOut = 3)
    {
        return NetworkManager.Get<GetWildCitizenResponse>("wild-citizens-get-wild-citizen", msg, onResponse, timeOut, onError);
    }

    [EventBus("wild-citizens-remove-wild-citizen", isClientListener: true)]
    private static void OnReceive_RemoveWildCitizen(RemoveWildCitizenMessage msg)
    {
        Controllers.WildCitizensController.SynchRemoveWildCitizen(msg);
    }

}
