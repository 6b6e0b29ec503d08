/*
 * Args for healing applied every TimeBetweenTicks. Merging keeps the higher healing per second.
 * The tooltip shows the per-tick amount when the duration is unlimited, or the total amount for a
 * timed aura.
 */
using System;
using Shared.Text;
using System.Text;
using System.Globalization;
using Shared.Helpers;
using Shared.Models.Auras;

namespace Shared.Aura.Args;

public class HealingOverTimeAuraArgs : AbstractAuraArgs
{
	public required float HealingPerTick;
	public required float TimeBetweenTicks;
	public bool HiddenHealing;

	public override bool Merge(AbstractAuraArgs other)
	{
		var otherArgs = AuraArgsHelper.GetArgs<HealingOverTimeAuraArgs>(other, nameof(Merge));

		// For example, 10 per 1 s (10/s) beats 25 per 5 s (5/s); a tie also replaces.
		if (otherArgs.HealingPerTick / otherArgs.TimeBetweenTicks >= HealingPerTick / TimeBetweenTicks)
		{
			HealingPerTick = otherArgs.HealingPerTick;
			TimeBetweenTicks = otherArgs.TimeBetweenTicks;
		}
		else
		{
			return false;
		}

		return base.Merge(other);
	}

	protected override bool GetText(StringBuilder sb, ApplyAuraContext? context)
	{
		if (Duration < 0)
		{
			sb.Append(StringDefinitions.GetFormatString("Aura_HealOverTime2",
				HealingPerTick.ToString(CultureInfo.InvariantCulture),
				Shared.Text.TimeTextHelper.SecondsToDescriptionText(TimeBetweenTicks)));
		}
		else
		{
			// Only whole ticks count: Duration 10 with interval 3 gives 3 ticks, so 5 per tick
			// shows 15.
			var ticks = (int)MathF.Floor(Duration / TimeBetweenTicks);
			var healing = (int)(HealingPerTick * ticks);
			sb.Append(StringDefinitions.GetFormatString("Aura_HealOverTime",
				healing.ToString(CultureInfo.InvariantCulture),
				Shared.Text.TimeTextHelper.SecondsToDescriptionText(Duration)));
		}
		return false;
	}

	/// <summary>
	/// Overridden so that the base duration line is not appended; the timed text already carries
	/// Duration.
	/// </summary>
	public override void GetDescriptionText(StringBuilder sb, ApplyAuraContext? context)
	{
		GetText(sb, context);
	}
}
