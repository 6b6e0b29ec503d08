/*
 * Stores projectile display entries by id; a later duplicate overwrites the earlier one without a
 * warning. Lookups return null for a null or unknown id.
 */
using Calratec.Data;
using System.Collections.Generic;

namespace Calratec.Database
{
    public static class ProjectileDisplayDataBase
    {
        public static readonly Dictionary<string, ProjectileDisplayData> DisplayDataMap = new();

        public static void Add(List<ProjectileDisplayData> dataList)
        {
            foreach (var data in dataList)
            {
                DisplayDataMap[data.Id] = data;
            }
        }

        public static ProjectileDisplayData? GetProjectileDisplayDataOrNull(string? id)
        {
            if (id is null) return null;
            if(DisplayDataMap.TryGetValue(id, out var data)) return data;
            return null;
        }
    }
}
