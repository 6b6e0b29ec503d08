/*
 * Args that add stat modifications. Merging keeps the longer duration and copies priority but does
 * not combine the stat tables. The tooltip lists each modification on its own line inside $S…$r.
 */
using Shared.Models.Stats;
using System;
using System.Collections.Generic;
using System.Text;
using Shared.Data;
using Shared.Helpers;
using Shared.Models.Auras;

namespace Shared.Aura.Args;

public class StatsChangeAuraArgs : AbstractAuraArgs
{
	public required Dictionary<string, StatModificationData> StatsToAdd;

	public override bool Merge(AbstractAuraArgs other)
	{
		Duration = Math.Max(Duration, other.Duration);
		return base.Merge(other);
	}

	protected override bool GetText(StringBuilder sb, ApplyAuraContext? context)
	{
		// An empty stat table writes nothing and returns false.
		if (StatsToAdd.Count == 0)
			return false;
		var isFirst = false;
		sb.Append("$S");
		foreach (var (key, value) in StatsToAdd)
		{
			if (isFirst)
			{
				sb.Append('\n');
			}
			else
			{
				isFirst = true;
			}

			Text.StatDescriptionText.GetStatModificationText(EntityStatsDataBase.GetStatOrMissing(key), value, sb);
		}

		sb.Append("$r");
		return true;
	}
}
