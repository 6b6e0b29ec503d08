/*
 * Args that add stat modifications tied to a character flag id with two optional thresholds.
 * Merging extends Duration to the longer of the two and copies priority. The tooltip prints an
 * optional translated description, then each stat modification on its own line inside $S…$r.
 */
using System;
using Shared.Models.Stats;
using System.Collections.Generic;
using System.Text;
using Shared.Text;
using Shared.Data;
using Shared.Models.Auras;

namespace Shared.Aura.Args;

public class FlagBasedStatsChangeAuraArgs : AbstractAuraArgs
{
	public required Dictionary<string, StatModificationData> StatsToAdd;
	public required string FlagId;
	public bool CheckFlag1;
	public float Flag1Requirement;
	public bool CheckFlag2;
	public float Flag2Requirement;
	public StringId? Description;

	public override bool Merge(AbstractAuraArgs other)
	{
		Duration = Math.Max(Duration, other.Duration);
		return base.Merge(other);
	}

	protected override bool GetText(StringBuilder sb, ApplyAuraContext? context)
	{
		// With an empty stat table nothing is written, not even the description.
		if (StatsToAdd.Count == 0)
			return false;
		
		if (Description.HasValue)
		{
			// copy the translated string into the sb
			var s = Description.Value;
			sb.Append(string.Format(s.GetTranslation()));
		}
		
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
