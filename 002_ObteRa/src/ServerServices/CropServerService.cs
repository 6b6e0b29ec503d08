/*
 * Sends crop changes to the players whose loaded chunks cover the crop, and turns players' crop
 * requests into CropServerManager calls. Every outgoing crop message except watering goes through
 * Send. Send turns a tile position into the world position of that tile's centre and targets the
 * outside world; when there is no outside world, nothing is sent. Watering is sent around a center
 * position that the caller passes in instead.
 */
using ObteRa.EventBus;
using ObteRa.MessageModels.Crops;
using ObteRa.Models;
using ObteRa.Server;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;

namespace ObteRa.ServerServices;

/// <summary>
/// What the players do with crops (plant, harvest, clear) and what they are told of them.
/// </summary>
public static class CropServerService
{
    public static void SendSpawnCrop(SpawnCropMessage message, SyncStrategy syncStrategy)
    {
        Send("spawn-crop", message, message.TilePosition, syncStrategy);
    }

    /// <summary>
    /// The crop's stage changed (it grew, or was harvested and grows again).
    /// </summary>
    public static void SendUpdateCrop(CropServerModel crop, bool harvestedByPlayer)
    {
        // SendToAll means every player whose chunks are loaded around the tile gets this, the
        // harvester included.
        Send("update-crop", new CropUpdateMessage { TilePosition = crop.TilePosition, Stage = crop.Stage, HarvestedByPlayer = harvestedByPlayer },
            crop.TilePosition, SyncStrategy.SendToAll);
    }

    public static void SendRemoveCrop(CropServerModel crop, bool harvestedByPlayer)
    {
        // The byte RemoveType tells clients whether a player harvested the crop or it went another
        // way; clearing a crop always sends UnknownRemoval.
        Send("remove-crop", new RemoveCropMessage
        {
            TilePosition = crop.TilePosition,
            RemoveType = (byte)(harvestedByPlayer ? RemoveCropMessage.RemoveTypes.PlayerHarvested : RemoveCropMessage.RemoveTypes.UnknownRemoval),
        }, crop.TilePosition, SyncStrategy.SendToAll);
    }

    public static void SendWaterCrops(Vector2 centerPosition, List<Point> tilePositions)
    {
        // Unlike Send, this reads OutsideWorld with the ! operator instead of checking it. ToList
        // puts a copy of the caller's list into the message.
        BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("water-crops", new WaterCropsMessage { TilePositions = tilePositions.ToList() },
            centerPosition, SyncStrategy.SendToAll, ServerRunState.OutsideWorld!.Id);
    }

    /// <summary>
    /// A player planted a crop (it shows it already).
    /// </summary>
    [EventBus("spawn-crop")]
    public static void OnReceive_SpawnCrop(SpawnCropMessage message)
    {
        // SkipCurrentPeer leaves out the sender. The third argument, true, is handed to SpawnCrop
        // unchanged.
        CropServerManager.SpawnCrop(message.CropId, message.TilePosition, true, SyncStrategy.SkipCurrentPeer());
    }

    [EventBus("harvest-crop")]
    public static void OnReceive_HarvestCrop(HarvestCropMessage message)
    {
        // The harvesting player's id comes from ServerGlobals.CurrentPlayer, so it is always the
        // sender's id and never an id named in the message.
        CropServerManager.HarvestCrop(message.TilePosition, ServerGlobals.CurrentPlayer.Id);
    }

    [EventBus("clear-crop")]
    public static void OnReceive_ClearCrop(ClearCropMessage message)
    {
        // The crop is looked up before ClearCrop, so its model is still at hand for SendRemoveCrop
        // afterwards. Nothing is sent when the tile has no crop or when clearing fails.
        if (ServerGameState.Crops.TryGetValue(message.TilePosition, out var crop) && CropServerManager.ClearCrop(message.TilePosition))
        {
            SendRemoveCrop(crop, false);
        }
    }

    /// <summary>
    /// A player plants a seed it holds; it is told how many it has left.
    /// </summary>
    [EventBus("get-place-crop")]
    public static void OnReceive_GetPlaceCrop(GetPlaceCropRequest request, EventBusArgs args)
    {
        // TryPlaceCrop gives the stack count left, or null on failure. A count of 0 still counts
        // as success, because the pattern only tests for non-null.
        if (CropServerManager.TryPlaceCrop(request.TilePosition, request.ItemInstanceId, args) is { } left)
        {
            BaseServer.Instance.SendGetResponseMessage(args, new GetPlaceCropResponse { StackCountRemaining = left });
        }
        else
        {
            BaseServer.Instance.SendGetResponseError(args, 1);
        }
    }

    private static void Send(string key, object message, Point tilePosition, SyncStrategy syncStrategy)
    {
        // Without an outside world the message is dropped without any notice.
        if (ServerRunState.OutsideWorld is { } outside)
        {
            // Example: tile (3, 4) plus 0.5 on each axis is (3.5, 4.5), and multiplying by
            // WORLD_TILE_SIZE gives that tile's centre in world units. That centre is the point
            // where loaded chunks are checked.
            BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks(key, message, (tilePosition.ToVector2() + new Vector2(0.5f)) * FarmGame.WORLD_TILE_SIZE,
                syncStrategy, outside.Id);
        }
    }
}
