/*
 * Keeps the client's table of logistics connections in GameState in step with server messages, and
 * mirrors each connection's id into the output list of its source building and the input list of
 * its destination building. Creation and removal touch both the table and the building lists,
 * while an update only swaps the config on the stored connection. A full sync rebuilds the table
 * alone and leaves the building id lists as they are.
 */
using System;
using System.Collections.Generic;
using Calratec.GameModels.Models.Constructions;
using Calratec.Multiplayer;
using ObteRa.Models.Logistics;
using ObteRa.ServerServices;
using Shared.Models.Buildings;

namespace Calratec.GameModels.Controllers;

public static class LogisticsController
{
    public static void ConnectionCreated(LogisticsConnectionModel connectionModel)
    {
        // Indexer assignment, so a repeated id replaces the stored model instead of throwing.
        GameState.Connections[connectionModel.Id] = connectionModel;
        // A building the client doesn't know yet is skipped silently, so its list won't hold this
        // connection id.
        if (GameState.Buildings.TryGetValue(connectionModel.SourceBuildingId, out var sourceBuilding))
        {
            sourceBuilding.Model.OutputConnectionIds.Add(connectionModel.Id);
        }

        if (GameState.Buildings.TryGetValue(connectionModel.DestinationBuildingId, out var destBuilding))
        {
            destBuilding.Model.InputConnectionIds.Add(connectionModel.Id);
        }
    }

    public static void SyncFullGameState(GetFullGameStateResponse msg)
    {
        GameState.Connections.Clear();
        // Clear then refill, so connections missing from the snapshot are dropped.
        foreach (var (id, connection) in msg.LogisticsConnections)
        {
            GameState.Connections[id] = connection;
        }
    }

    public static void ConnectionUpdated(Guid connectionId, BuildingLogisticsConfig config)
    {
        // Unknown ids are ignored, so an update that arrives before its create message is lost.
        if (!GameState.TryGetLogisticsConnection(connectionId, out var connection))
        {
            return;
        }

        connection.Config = config;
    }

    public static void ConnectionRemoved(Guid connectionId)
    {
        if (!GameState.TryGetLogisticsConnection(connectionId, out var connection))
        {
            return;
        }

        if (GameState.TryGetBuilding(connection.SourceBuildingId, out var sourceBuilding))
        {
            sourceBuilding.Model.OutputConnectionIds.Remove(connectionId);
        }

        if (GameState.TryGetBuilding(connection.DestinationBuildingId, out var destBuilding))
        {
            destBuilding.Model.InputConnectionIds.Remove(connectionId);
        }

        // Removed from the table last, because the building ids used above are read from this
        // stored connection.
        GameState.Connections.Remove(connectionId);
    }
}
