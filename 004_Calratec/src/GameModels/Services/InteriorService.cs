using Calratec.GameModels.Controllers;
using Calratec.Multiplayer.Network;
using ObteRa.MessageModels.Interiors;
using Calratec.Multiplayer.Services;
using Calratec.World;
using Shared.Text;

namespace Calratec.GameModels.Services;

public static class InteriorService
{
    /// Unlike the other requests, this one is retried once if the first attempt reaches its 4s timeout, this time with a 6s timeout.
    /// A 4s wait is unacceptable for interior world entities, so retrying gives a better player experience than disconnecting right away.
    /// If the retry also fails, the player will be disconnected.
    public static void GetInteriorData(Guid worldId)
    {
        // Set before the request so the interior handler counts as loading until EntitiesLoaded
        // runs in the response handler.
        InteriorWorldHandler.IsLoading = true;

        NetworkManager.Get<InteriorDataGetResponse>(
            "get-interior-data",
            new InteriorDataGetRequest { WorldId = worldId },
            (response) => OnInteriorGetDataResponse(response),
            4f, // Extra long time out, compared to other requests, since this is extremely crucial and the only request that uses it, so a longer timeout is acceptable.
            (errorCode) => OnError(errorCode),
            silence: true
        );
    }
    
        private static void OnError(byte errorCode)
        {
	        // Code 0 triggers the one retry and code 2 disconnects at once. Any other code does
	        // nothing and leaves IsLoading set.
	        if (errorCode == 0)
	        {
		        NetworkManager.Get<InteriorDataGetResponse>(
			        "get-interior-data",
			        new InteriorDataGetRequest { WorldId = GameState.CurrentWorld.Id },
			        (response) => OnInteriorGetDataResponse(response),
			        6f, // Longer
			        (errorCode) => OnRetryError(errorCode),
			        silence: true
		        );
	        }
	        else if (errorCode == 2)
	        {
				ConnectService.ErrorDisconnect(DisconnectReason.ConnectionError, StringDefinitions.GetFormatString("ConnectionError_InvalidState", "0x0"));
	        }
        }
        
        
        /// <summary>
        /// Any failure of the retry disconnects, whatever its code.
        /// </summary>
        private static void OnRetryError(byte errorCode)
        {
	        ConnectService.ErrorDisconnect(DisconnectReason.ConnectionError, StringDefinitions.GetString("ConnectionError_TimeOut"));
        }
        
	    private static void OnInteriorGetDataResponse(InteriorDataGetResponse response)
        {
	        // Uses a special method for only letting these entities be loaded, as opposed to ALL in GameState.Entities!
	        EntityService.OnReceive_GetWorldEntitiesResponse(response.WorldId, response.Entities);
	        
	        // Existing world items are cleared before the response's items are spawned, so items
	        // from the previous world do not remain.
	        WorldItemController.CleanUp();
	        Calratec.GameModels.Managers.WorldItemManager.SpawnWorldItems(response.WorldItems);

	        // Called last, after both entities and world items are in place.
	        InteriorWorldHandler.EntitiesLoaded();
	        
	        // We should be up-to-date now
		}
}
