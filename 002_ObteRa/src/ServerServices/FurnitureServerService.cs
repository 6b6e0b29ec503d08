using DorleZa.Shared.Helpers;
using ObteRa.Entities;
using ObteRa.EventBus;
using ObteRa.MessageModels.Furniture;
using ObteRa.MessageModels.Jobs;
using ObteRa.Server;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;

namespace ObteRa.ServerServices;

/// <summary>
/// What the players do with furniture (place, restyle, pick up, have it made) and what they are
/// told of it.
/// </summary>
public static class FurnitureServerService
{
    public static void Send_FurniturePlaced(ServerEntityModel model)
    {
        BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("furniture-placed", new FurniturePlacedMessage { Model = model },
            model.Position.ToVector2(), SyncStrategy.SendToAll, model.WorldId);
    }

    public static void Send_FurnitureStyle(ServerEntityModel model, FurnitureStyleMessage message)
    {
        BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("furniture-frame", message, model.Position.ToVector2(), SyncStrategy.SendToAll, model.WorldId);
    }

    /// <summary>
    /// A player places a piece of furniture in the world it stands in (it shows it already).
    /// </summary>
    [EventBus("get-place-furniture")]
    public static void OnReceive_GetPlaceFurniture(GetPlaceFurnitureMessage message, EventBusArgs args)
    {
        bool placed = PlayerServerService.GetPlayerInfoFromPeer(args.Peer) is var (player, _)
            && FurnitureServerManager.TryPlaceFurniture(message, player.Character) != null;
        BaseServer.Instance.SendGetResponseMessage(args, new GetPlaceFurnitureResponse { Success = placed });
    }

    /// <summary>
    /// A player picks up one piece of furniture or many; it is told what it got.
    /// </summary>
    [EventBus("get-pickup-furniture")]
    public static void OnReceive_GetPickupFurniture(GetPickupFurnitureMessage message, EventBusArgs args)
    {
        BaseServer.Instance.SendGetResponseMessage(args, new GetPickupFurnitureResponse
        {
            PickedUp = FurnitureServerManager.PickupFurniture((message.EntityIds ?? []).Concat(message.EntityId is { } id ? [id] : [])),
        });
    }

    [EventBus("furniture-change-style")]
    public static void OnReceive_FurnitureChangeStyle(FurnitureChangeStyleMessage message)
    {
        FurnitureServerManager.TryChangeStyle(message);
    }

    /// <summary>
    /// A player has a piece of furniture made at a building's job; it is told the storages'
    /// changes.
    /// </summary>
    [EventBus("try-get-craft-furniture")]
    public static void OnReceive_GetTryCraftFurniture(GetTryCraftFurnitureMessage message, EventBusArgs args)
    {
        if (FurnitureServerManager.TryCraftFurniture(message, args.Peer) is { } response)
        {
            BaseServer.Instance.SendGetResponseMessage(args, response);
        }
        else
        {
            BaseServer.Instance.SendGetResponseError(args, 1);
        }
    }
}
