/*
 * Describes stat auras as sets of stat modifications keyed by stat id and registers them in a
 * static map by aura id. AddData keeps the first aura seen for each id. The lookups return null or
 * the empty MissingAura on a miss. Each aura can append its modifications to a StringBuilder as
 * description text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Shared.Models.Gods;
using Shared.Models.Stats;
using Shared.Text;

namespace Shared.Data;

public class WorldStatAuraInfo
{
    public required string Id;

    public required Dictionary<string, StatModificationData> ModificationData;
    /// <summary>
    /// Assigned once per object when it is constructed, so two auras with the same Id still have
    /// different InstanceIds.
    /// </summary>
    public readonly Guid InstanceId = Guid.NewGuid();

    /// <summary>
    /// Appends nothing for an empty map. Otherwise it writes every modification's text between the
    /// "$S" and "$r" markers, looking up each key with EntityStatsDataBase.GetStatOrMissing.
    /// </summary>
    public void GetTextDescription(StringBuilder sb)
    {
        if (ModificationData.Count == 0)
        {
            return;
        }

        sb.Append("$S");
        foreach ((string key, StatModificationData modificationData) in ModificationData)
        {
            StatDescriptionText.GetStatModificationText(EntityStatsDataBase.GetStatOrMissing(key), modificationData, sb);
        }
        sb.Append("$r");
    }
}

public static class WorldStatAurasDataBase
{
    public static readonly Dictionary<string, WorldStatAuraInfo> DataMap = new();

    public static readonly WorldStatAuraInfo MissingAura = new()
    {
        Id = "error", ModificationData = new Dictionary<string, StatModificationData>(),
    };

    public static void AddData(List<WorldStatAuraInfo> auras)
    {
        foreach (WorldStatAuraInfo aura in auras)
        {
            // A repeated id is skipped without any warning, unlike the ordinance and worship
            // unlock databases.
            if(DataMap.ContainsKey(aura.Id)) continue;
            DataMap[aura.Id] = aura;
        }
    }

    public static WorldStatAuraInfo? GetAuraOrNull(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out WorldStatAuraInfo? aura))
        {
            return aura;
        }

        return null;
    }

    public static WorldStatAuraInfo GetAuraOrMissing(string? id)
    {
        if (id == null)
        {
            return MissingAura;
        }

        if (DataMap.TryGetValue(id, out WorldStatAuraInfo? aura))
        {
            return aura;
        }

        return MissingAura;
    }
}
