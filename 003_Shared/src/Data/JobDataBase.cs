using Shared.Data.DataModels;
using DorleZa.Shared.Helpers;

namespace Shared.Data;

/// <summary>
/// Citizen jobs keyed by id; GetJobOrMissing falls back to a placeholder without levels.
/// </summary>
public static class JobDataBase
{
    public static readonly Dictionary<string, JobData> DataMap = new();

    public static readonly JobData MissingData = new()
    {
        Id = "error:id_not_found",
        MName = "Ui_Error",
        FName = "Ui_Error",
        MaxLevelUpgradeSteps = []
    };

    /// <summary>
    /// The last entry for an id wins; an earlier one is reported.
    /// </summary>
    public static void AddJobs(List<JobData> jobs)
    {
        foreach (var data in jobs)
        {
            if (DataMap.ContainsKey(data.Id))
                ServerWarningHelper.Warning($"Detected duplicate job id '{data.Id}'.");
            DataMap[data.Id] = data;
        }
    }

    public static JobData GetJobOrMissing(string? id) => GetJobOrNull(id) ?? MissingData;

    public static JobData? GetJobOrNull(string? id)
    {
        return id != null && DataMap.TryGetValue(id, out var data) ? data : null;
    }
}
