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
    public static void FillRectangle(Rectangle tileBounds, WorldTile.GroundType? ground, WorldTile.StructureType? structure, SyncStrategy? syncStrategy = null)
    {
        WorldTilesServerController.FillRectangle(tileBounds, ground, structure);
        BaseServer.Instance.SendHostMessage("worldtiles-fill-rectangle",
            new WorldTilesFillRectangleMessage { TileBounds = tileBounds, Ground = ground, Structure = structure }, syncStrategy ?? SyncStrategy.SendToAll);
    }

    /// <summary>
    /// A player filled tiles (it shows them already); the others are told.
    /// </summary>
    [EventBus("worldtiles-fill-rectangle")]
    public static void OnReceive_FillRectangle(WorldTilesFillRectangleMessage message)
    {
        FillRectangle(message.TileBounds, message.Ground, message.Structure, SyncStrategy.SkipCurrentPeer());
    }
}
