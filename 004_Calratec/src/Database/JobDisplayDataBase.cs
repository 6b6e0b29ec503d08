/*
 * Stores job display entries keyed by their JobId and looks them up by job id. A duplicate id
 * triggers a warning and the later entry replaces the earlier one.
 */
using Calratec.Data;
using DorleZa.Shared.Helpers;
using System.Collections.Generic;

namespace Calratec.Database
{
    public static class JobDisplayDataBase
    {
        public static readonly Dictionary<string, JobDisplayData> JobDisplayDataMap = new();

        public static void AddJobDisplayData(List<JobDisplayData> displayData)
        {
            foreach (var data in displayData)
            {
                var id = data.JobId;
                if (JobDisplayDataMap.ContainsKey(id))
                {
                    WarningHelper.Warning($"Detected duplicate job display data id '{id}'.");
                }
                JobDisplayDataMap[id] = data;
            }
        }

        public static JobDisplayData? GetDisplayDataOrNull(string? id)
        {
            // Null, empty or whitespace ids return null before the lookup, so a blank job id never
            // reaches the dictionary.
            if (string.IsNullOrWhiteSpace(id)) return null;
            if (!JobDisplayDataMap.TryGetValue(id, out var data)) return null;
            return data;
        }
    }
}
