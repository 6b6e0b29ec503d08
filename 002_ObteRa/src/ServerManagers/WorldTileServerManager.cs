using ObteRa.EventBus;
using ObteRa.MessageModels;
using ObteRa.Server;
using ObteRa.ServerControllers;
using ObteRa.SyncStrategies;
using Shared.Models;

namespace ObteRa.ServerManagers;

/// <summary>
/// Changes the world's tiles and tells the players.
/// </summary>
public static class WorldTileServerManager
{
    /// <summary>
    /// A null ground or structure leaves that layer as it is.
    /// </summary>
    public static void FillRectangle(Rectangle tileBounds, WorldTile.GroundType? ground, WorldTile.StructureType? structure)
    {
        WorldTilesServerController.FillRectangle(tileBounds, ground, structure);
        BaseServer.Instance.SendHostMessage("worldtiles-fill-rectangle",
            new WorldTilesFillRectangleMessage { TileBounds = tileBounds, Ground = ground, Structure = structure }, SyncStrategy.SendToAll);
    }

    /// <summary>
    /// A player filled tiles, placed from the item it names (one spent a placing); every player is
    /// told, the placer too, whose client fills them as it is told.
    /// </summary>
    [EventBus("worldtiles-fill-rectangle")]
    public static void OnReceive_FillRectangle(WorldTilesFillRectangleMessage message)
    {
        if (message.ItemInstanceId is { } itemId && ServerGameState.ItemInstances.TryGetValue(itemId, out var item))
            ItemInstanceServerManager.UseExpendItem(item, 1);
        FillRectangle(message.TileBounds, message.Ground, message.Structure);
    }
}
