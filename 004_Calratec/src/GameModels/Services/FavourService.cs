/*
 * Keeps character favours in step with the server. Incoming updates and removals go to
 * FavourManager, while outgoing requests are either one-way or wait for an unlock response.
 */
using ObteRa.EventBus;
using ObteRa.MessageModels.Favour;
using Calratec.GameModels.Managers;
using Calratec.Multiplayer.Network;

namespace Calratec.GameModels.Services;

public static class FavourService
{
    #region EventBus

    [EventBus("update-favour", blocking: true)]
    private static void OnReceive_UpdateFavour(UpdateFavourMessage msg)
    {
	    FavourManager.SynchUpdateFavoursAndCurrentFavourPoints(msg.CharacterId, msg.UpdatedFavours, msg.NewCurrentFavourPoints);
    }

    [EventBus("remove-favours", blocking: true)]
    private static void OnReceive_RemoveFavours(RemoveFavoursMessage msg)
    {
	    FavourManager.SynchRemoveFavours(msg);
    }

    #endregion EventBus!

    #region TCP

    /// <summary>
    /// The topic alone carries the request; the payload is an empty string.
    /// </summary>
    public static void Send_UnlearnAllFavours()
    {
	    NetworkManager.SendMessage("unlearn-all-favours", string.Empty);
    }

    /// <summary>
    /// Returns the handler from NetworkManager.Get so callers can keep hold of the pending request.
    /// The default timeout is 3 seconds, and onError may be left null.
    /// </summary>
    public static GetResponseHandler Get_UnlockFavour(GetUnlockFavourRequest msg, Action<GetUnlockFavourResponse> onResponse, Action<byte> onError = null, float timeOut = 3f)
    {
	    return NetworkManager.Get(
		    "unlock-favour-get",
		    msg,
		    onResponse,
		    timeOut,
		    onError: onError
	    );
    }

    #endregion TCP!
}
