namespace ObteRa.MessageModels.Towns;

public enum TownsReportType
{
    /// <summary>
    /// DayReport is pinned to zero, so RaidReport is one.
    /// </summary>
    DayReport = 0,
    RaidReport,

    // The same kinds under the names that the client uses.
    Daily = DayReport,
    TownDay = DayReport,
    PreviousDay = DayReport,
    AutomaticTownStatusReport = DayReport,
    DefenseReport = RaidReport,
    Raid = RaidReport,
    Raids = RaidReport,
}
