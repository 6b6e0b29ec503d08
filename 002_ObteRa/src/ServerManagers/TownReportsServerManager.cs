using ObteRa.MessageModels.Towns;
using ObteRa.Models.Citizen;
using ObteRa.Server;
using ObteRa.SimulationModels;
using ObteRa.SyncStrategies;
using Shared.Models.Auras;
using Shared.Models.Raids;
using Shared.Models.Town;

namespace ObteRa.ServerManagers;

/// <summary>
/// The towns' reports, sent to every player: when a raid on a town ends, its raid report (beaten:
/// a success), and when a new day begins, each town's report of the day before. A report lists
/// the town's citizens with what changed since its last report: a new hunger, new job levels, new
/// injuries and the loyalty gained or lost.
/// </summary>
public static class TownReportsServerManager
{
    public static void SendRaidReport(RaidInstanceModel raid, bool beaten)
    {
        if (ServerGameState.Towns.TryGetValue(raid.TargetTownId, out var town))
        {
            var report = CreateReport(town, ServerGameState.Time);
            (report.RaidId, report.OverallSummary) = (raid.RaidDataId, beaten ? OverallSummary.Success : OverallSummary.Fail);
            Send(TownsReportType.RaidReport, [report]);
        }
    }

    /// <summary>
    /// Each town's report of the day that the time given falls in.
    /// </summary>
    public static void SendDayReports(DateTime day)
    {
        Send(TownsReportType.DayReport, ServerGameState.Towns.Values.Select(town => CreateReport(town, day)).ToList());
    }

    private static void Send(TownsReportType type, List<TownReportSummaryModel> reports)
    {
        BaseServer.Instance.SendHostMessage("towns-reports-summary", new TownsReportSummaryMessage { Type = type, TownsReports = reports }, SyncStrategy.SendToAll);
    }

    /// <summary>
    /// The report's day is counted as the client's TimeSystem.Day counts it.
    /// </summary>
    private static TownReportSummaryModel CreateReport(TownSimulationModel town, DateTime time)
    {
        return new TownReportSummaryModel
        {
            TownId = town.Model.Id, Day = (time - DateTime.MinValue).Days,
            CitizenSummaries = town.Model.CitizenIds.Where(ServerGameState.Citizens.ContainsKey).Select(id => CreateCitizenSummary(ServerGameState.Citizens[id])).ToList(),
        };
    }

    /// <summary>
    /// What changed since the citizen's last report (none, when it has had none), which it now
    /// stands at. The injuries are the auras that the report tells of.
    /// </summary>
    private static TownReportCitizenSummaryModel CreateCitizenSummary(CitizenModel citizen)
    {
        var now = new CitizenReportState
        {
            Hunger = citizen.CurrentHunger, Loyalty = citizen.Loyalty,
            JobLevels = citizen.JobExperience.ToDictionary(job => job.Key, job => job.Value.Level),
            InjuryIds = citizen.Auras.Where(aura => aura.Type == CitizenAuraType.Injury).Select(aura => aura.DataId).ToList(),
        };
        var last = citizen.LastReport ?? now;
        citizen.LastReport = now;
        return new TownReportCitizenSummaryModel
        {
            CitizenId = citizen.Id, CitizenName = citizen.Name, HomeBuildingId = citizen.HomeBuildingId, Appearance = citizen.Appearance, IsDead = citizen.IsDead,
            NewHunger = now.Hunger != last.Hunger ? now.Hunger : null,
            // A job is begun at level 1.
            NewJobsLevels = now.JobLevels.Where(job => job.Value != last.JobLevels.GetValueOrDefault(job.Key, 1)).ToDictionary(),
            NewAuraIds = now.InjuryIds.Except(last.InjuryIds).ToList(),
            SurvivalLoyaltyDelta = now.Loyalty - last.Loyalty,
        };
    }
}
