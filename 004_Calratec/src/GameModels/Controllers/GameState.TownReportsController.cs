/*
 * Stores town reports from the server into GameState and signals the UI through the client event
 * bus. Previous-day reports replace the whole list and raise one event when non-empty, while raid
 * reports are kept per town and each raises its own event.
 */
using System;
using System.Collections.Generic;
using ObteRa.MessageModels.Towns;
using ObteRa.ServerServices;
using Shared.Models.Town;
using static Calratec.CandideUI.PlayerUi;

namespace Calratec.GameModels.Controllers;

public static class TownReportsController
{
    public static void SyncRegisterReports(TownsReportType type, List<TownReportSummaryModel> reports)
    {
        // Closes an open report window first, whatever the report type.
        TownReportWindow?.Close();

        switch (type)
        {
            case TownsReportType.PreviousDay:
            {
                // Stored by reference, so the caller's list becomes the game state's list.
                GameState.LastDayReports = reports;
                if (GameState.LastDayReports.Count > 0)
                {
                    Globals.Game.ClientEventBusManager.SendEvent("new-day-report", null);
                }
            }
                break;
            case TownsReportType.Raids:
            {
                foreach (var raid in reports)
                {
                    // Indexer assignment, so a newer report for the same town replaces the older
                    // one.
                    GameState.RaidReports[raid.TownId] = raid;
                    Globals.Game.ClientEventBusManager.SendEvent("new-raid-report", raid.TownId);
                }
            }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Ignores the snapshot and only clears both report stores.
    /// </summary>
    public static void SyncFullGameState(GetFullGameStateResponse model)
    {
        GameState.LastDayReports.Clear();
        GameState.RaidReports.Clear();
    }
}
