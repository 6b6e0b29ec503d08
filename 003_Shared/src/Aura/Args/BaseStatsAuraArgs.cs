/*
 * Args for the aura holding base stat values. They never merge. The tooltip lists each stat as a
 * signed amount, an icon and a translated name, with line breaks between entries, all inside
 * $S…$r.
 */
using Shared.Data;
using System.Collections.Generic;
using System.Text;
using Shared.Helpers;
using Shared.Models.Auras;

namespace Shared.Aura.Args;

public class BaseStatsAuraArgs : AbstractAuraArgs
{
	//There is always only one BaseStatsAura
	public required Dictionary<string, float> BaseStats;

	public override bool CanMerge(AbstractAuraArgs other)
	{
		return false;
	}

	protected override bool GetText(StringBuilder sb, ApplyAuraContext? context)
	{
		if (BaseStats.Count == 0)
			return false;

		// Stays false until the first entry has been written, so a line break goes only between
		// entries.
		var isFirst = false;
		sb.Append("$S");
		foreach (var (key, value) in BaseStats)
		{
			if (isFirst)
			{
				sb.Append('\n');
			}
			else
			{
				isFirst = true;
			}

			var stat = Shared.Data.EntityStatsDataBase.GetStatOrMissing(key);
			// A zero value matches the empty third format section and shows no number; a
			// percentage stat prints 0.15 as "+ 15%".
			sb.Append(stat.IsPercentage
				? $"{value:'+ '#0%;'- '#0%;''}"
				: $"{value:'+ '###;'- '###;''}");
			sb.Append('|');
			sb.Append($"$I{stat.Icon}$r");
			sb.Append('|');
			sb.Append(Text.StringExtensions.GetTranslation(stat.Name));
		}

		sb.Append("$r");
		return true;
	}
}
