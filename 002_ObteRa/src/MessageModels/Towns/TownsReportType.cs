namespace ObteRa.MessageModels.Towns;

public enum TownsReportType
{
    /// <summary>
    /// DayReport is pinned to zero, so RaidReport is one.
    /// </summary>
    DayReport = 0,
    RaidReport,
}
