/*
 * A list of town report summaries, all of them of one report type.
 */
using Shared.Models.Town;

namespace ObteRa.MessageModels.Towns;

public class TownsReportSummaryMessage
{
    public TownsReportType Type;
    public List<TownReportSummaryModel> TownsReports = new();
}
