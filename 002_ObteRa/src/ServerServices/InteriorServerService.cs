using ObteRa.EventBus;
using ObteRa.MessageModels.Interiors;
using ObteRa.Server;

namespace ObteRa.ServerServices;

/// <summary>
/// The worlds loaded whole (interiors, dungeon rooms), as a player goes into one.
/// </summary>
public static class InteriorServerService
{
    /// <summary>
    /// The world's entities and the items lying in it; an unknown world is an invalid state (2) to
    /// the client.
    /// </summary>
    [EventBus("get-interior-data")]
    public static void OnReceive_GetInteriorData(InteriorDataGetRequest request, EventBusArgs args)
    {
        if (!ServerGameState.Worlds.TryGetValue(request.WorldId, out var world))
        {
            BaseServer.Instance.SendGetResponseError(args, 2);
            return;
        }

        BaseServer.Instance.SendGetResponseMessage(args, new InteriorDataGetResponse
        {
            WorldId = world.Id,
            Entities = world.Entities.Values.ToList(),
            WorldItems = ServerGameState.WorldItems.Values.Where(item => item.WorldId == world.Id).Select(item => item.WorldItemModel).ToList(),
        });
    }
}
