/*
 * Creates, reconfigures and removes logistics connections when players send messages. Each
 * connection lives in ServerGameState.LogisticsConnections under its own id. The same id is also
 * listed in the source building's OutputConnectionIds and in the destination's InputConnectionIds,
 * and create and remove keep these three places in step. Every change is broadcast to all players.
 * Invalid or unknown requests are dropped with no reply.
 */
using ObteRa.EventBus;
using ObteRa.MessageModels.Logistics;
using ObteRa.Models.Logistics;
using ObteRa.Server;
using ObteRa.SyncStrategies;

namespace ObteRa.ServerServices;

/// <summary>
/// The logistics connections the players lay between buildings (kept in the game state and told
/// to everyone); the goods move along them each update (LogisticsServerManager_Repeating).
/// </summary>
public static class LogisticsServerService
{
    /// <summary>
    /// A connection from one building's output to another's input, of one route kind.
    /// </summary>
    [EventBus("logistics-create-connection")]
    public static void OnReceive_CreateConnection(LogisticsCreateConnectionMessage message)
    {
        // Rejected cases are an invalid config, a building connected to itself, or a missing
        // building at either end. Example: a SourceId equal to DestinationId returns before
        // anything is stored.
        if (!message.Config.IsValid() || message.SourceId == message.DestinationId
            || !ServerGameState.Buildings.TryGetValue(message.SourceId, out var source) || !ServerGameState.Buildings.TryGetValue(message.DestinationId, out var destination))
        {
            return;
        }

        // The server assigns a fresh Guid, so a client can never choose or reuse a connection id.
        var connection = new LogisticsConnectionModel { Id = Guid.NewGuid(), SourceBuildingId = message.SourceId, DestinationBuildingId = message.DestinationId, Config = message.Config };
        // The map entry and both building lists are written one after another, with no early exit
        // between the writes.
        ServerGameState.LogisticsConnections[connection.Id] = connection;
        source.InstanceModel.OutputConnectionIds.Add(connection.Id);
        destination.InstanceModel.InputConnectionIds.Add(connection.Id);
        BaseServer.Instance.SendHostMessage("logistics-connection-created", new LogisticsConnectionCreated { ConnectionModel = connection }, SyncStrategy.SendToAll);
    }

    [EventBus("logistics-update-connection")]
    public static void OnReceive_UpdateConnection(LogisticsUpdateConnectionMessage message)
    {
        // Only the config changes and both end buildings stay as they are. An invalid config
        // leaves the old config in place, and nothing is sent.
        if (message.Config.IsValid() && ServerGameState.LogisticsConnections.TryGetValue(message.ConnectionId, out var connection))
        {
            connection.Config = message.Config;
            BaseServer.Instance.SendHostMessage("logistics-connection-updated", new LogisticsConnectionUpdated { Id = connection.Id, Config = connection.Config }, SyncStrategy.SendToAll);
        }
    }

    [EventBus("logistics-remove-connection")]
    public static void OnReceive_RemoveConnection(LogisticsRemoveConnection message)
    {
        // Remove with an out parameter deletes the entry and hands back the model, so the building
        // lists can be cleaned using its building ids.
        if (!ServerGameState.LogisticsConnections.Remove(message.ConnectionId, out var connection))
        {
            return;
        }

        // Each pair says which list to clean: false means the source's output list, true means the
        // destination's input list. A building that no longer exists is skipped, and the removal
        // is broadcast all the same.
        foreach (var (buildingId, input) in new[] { (connection.SourceBuildingId, false), (connection.DestinationBuildingId, true) })
        {
            if (ServerGameState.Buildings.TryGetValue(buildingId, out var building))
            {
                (input ? building.InstanceModel.InputConnectionIds : building.InstanceModel.OutputConnectionIds).Remove(connection.Id);
            }
        }

        BaseServer.Instance.SendHostMessage("logistics-connection-removed", new LogisticsConnectionRemoved { Id = connection.Id }, SyncStrategy.SendToAll);
    }
}
