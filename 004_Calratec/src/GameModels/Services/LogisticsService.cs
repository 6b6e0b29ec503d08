/*
 * Carries logistics connection changes between client and server. The Send_ methods post create,
 * update and remove requests on named routes without touching local state. The EventBus handlers
 * apply the server's created, updated and removed messages to LogisticsController, so local
 * connections change only when those messages arrive.
 */
namespace Calratec.GameModels.Services;

using System;
using Calratec.GameModels.Controllers;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels.Logistics;

public static class LogisticsService
{
    [EventBus("logistics-connection-created")]
    public static void OnReceive_LogisticsConnectionCreated(
        LogisticsConnectionCreated msg
    )
    {
        LogisticsController.ConnectionCreated(msg.ConnectionModel);
    }

    [EventBus("logistics-connection-updated")]
    public static void OnReceive_LogisticsConnectionUpdated(
        LogisticsConnectionUpdated msg
    )
    {
        // An update passes only the id and the new config, not a whole connection model as
        // creation does.
        LogisticsController.ConnectionUpdated(msg.Id, msg.Config);
    }

    [EventBus("logistics-connection-removed")]
    public static void OnReceive_LogisticsConnectionRemoved(
        LogisticsConnectionRemoved msg
    )
    {
        LogisticsController.ConnectionRemoved(msg.Id);
    }

    public static void Send_LogisticsCreateConnection(
        LogisticsCreateConnectionMessage msg
    )
    {
        NetworkManager.SendMessage("logistics-create-connection", msg);
    }

    public static void Send_LogisticsUpdateConnection(
        LogisticsUpdateConnectionMessage msg
    )
    {
        NetworkManager.SendMessage("logistics-update-connection", msg);
    }

    /// <summary>
    /// Wraps the bare id in a LogisticsRemoveConnection message, so callers need only the
    /// connection's Guid.
    /// </summary>
    public static void Send_LogisticsRemoveConnection(Guid connectionId)
    {
        NetworkManager.SendMessage(
            "logistics-remove-connection",
            new LogisticsRemoveConnection() { ConnectionId = connectionId }
        );
    }
}
