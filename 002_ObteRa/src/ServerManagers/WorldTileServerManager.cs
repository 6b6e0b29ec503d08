using ObteRa.EventBus;
using ObteRa.MessageModels;
using ObteRa.Server;
using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using ObteRa.SyncStrategies;
using Shared.Combat.Spells.Parameters;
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
    /// A player filled tiles; every player is told, the placer too, whose client fills them as it is
    /// told. A tile placed from the bag spends one of its item there, as its client takes one.
    /// </summary>
    [EventBus("worldtiles-fill-rectangle")]
    public static void OnReceive_FillRectangle(WorldTilesFillRectangleMessage message, EventBusArgs args)
    {
        if (PlayerServerService.GetPlayerInfoFromPeerId(args.Peer.Id) is var (player, _)
            && ServerGameState.TryGetInventory(player.Character.CharacterInventoryModel.InventoryId, out var bag)
            && bag.InventorySlots.FirstOrDefault(item => item?.Data.Usable?.SpellTypeArgs is PlaceTileSpellArgs tile
                && tile.Ground == message.Ground && tile.Structure == message.Structure) is { } placed)
            SimpleInventoryServerManager.TryExpendOneItem(placed, bag.Id);
        FillRectangle(message.TileBounds, message.Ground, message.Structure);
    }
}
