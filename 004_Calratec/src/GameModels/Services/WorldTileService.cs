/*
 * Handles rectangle fills of world tiles. Incoming fill messages go straight to
 * WorldTileManager.InternalFillRectangle. SendFillRectangle only sends the request on the same
 * topic and leaves local tiles untouched. Ground and structure are nullable and passed on as
 * given.
 */
using Calratec.GameModels.Managers;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels;
using Microsoft.Xna.Framework;
using Shared.Models;

namespace Calratec.GameModels.Services;

public static class WorldTileService
{
    [EventBus("worldtiles-fill-rectangle", isClientListener: true)]
    public static void OnReceive_WorldTilesFillRectangle(WorldTilesFillRectangleMessage message)
    {
        WorldTileManager.InternalFillRectangle(message);
    }

    public static void SendFillRectangle(Rectangle rectangle, WorldTile.GroundType? ground, WorldTile.StructureType? structure)
    {
        NetworkManager.SendMessage("worldtiles-fill-rectangle", new WorldTilesFillRectangleMessage()
        {
            TileBounds = rectangle,
            Ground = ground,
            Structure = structure
        });
    }
}
