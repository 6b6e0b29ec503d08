/*
 * Args for stat changes from items. Merging folds the other args' stat modifications into
 * StatsToAdd and copies priority. The tooltip writes every modification inside $S…$r.
 */
using Shared.Models.Stats;
using System.Collections.Generic;
using System.Text;
using Shared.Data;
using Shared.Helpers;
using Shared.Models.Auras;
using Shared.Text;

namespace Shared.Aura.Args;

public class ItemStatsChangeAuraArgs : AbstractAuraArgs
{
	public required Dictionary<string, StatModificationData> StatsToAdd;
	public string[]? AurasToAdd;
	public StringId? FormatString;
	public int TierModifier;

	public override bool Merge(AbstractAuraArgs other)
	{
		var otherArgs = AuraArgsHelper.GetArgs<ItemStatsChangeAuraArgs>(other, nameof(Merge));

		StatsHelper.MergeStatModifications(StatsToAdd, otherArgs.StatsToAdd);

		return base.Merge(other);
	}

	protected override bool GetText(StringBuilder sb, ApplyAuraContext? context)
	{
		if (StatsToAdd.Count == 0)
			return false;
		
		sb.Append("$S");
		// No separator is appended between entries here; each one is written straight after the
		// previous one.
		foreach (var (key, value) in StatsToAdd)
		{
			var stat = EntityStatsDataBase.GetStatOrMissing(key);
			Shared.Text.StatDescriptionText.GetStatModificationText(stat, value, sb);
		}

		sb.Append("$r");
		return true;
	}
}
