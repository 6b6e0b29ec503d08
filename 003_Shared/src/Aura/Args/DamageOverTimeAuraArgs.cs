/*
 * Args for damage dealt on a fixed interval. Merging keeps whichever args deal more total damage
 * per second, and the tooltip shows the damage per tick and the interval.
 */
using Shared.Combat;
using Shared.Text;
using System.Text;
using Shared.Models.Auras;

namespace Shared.Aura.Args;

public class DamageOverTimeAuraArgs : AbstractAuraArgs
{
	public required DamageTypesArray DamagePerTick;
	public required float TimeBetweenTicks;
	public required DamageVfxType DamageVfxType;

	public override bool Merge(AbstractAuraArgs other)
	{
		var otherArgs = AuraArgsHelper.GetArgs<DamageOverTimeAuraArgs>(other, nameof(Merge));

		// Compares damage per second. For example, 30 per 2 s (15/s) replaces 20 per 2 s (10/s),
		// and a tie also replaces; a weaker incoming one returns false before priority is copied.
		if (otherArgs.DamagePerTick.GetTotalDamage() / otherArgs.TimeBetweenTicks >=
		    DamagePerTick.GetTotalDamage() / TimeBetweenTicks)
		{
			DamagePerTick = otherArgs.DamagePerTick;
			TimeBetweenTicks = otherArgs.TimeBetweenTicks;
			DamageVfxType = otherArgs.DamageVfxType;
		}
		else
		{
			return false;
		}

		return base.Merge(other);
	}

	protected override bool GetText(StringBuilder sb, ApplyAuraContext? context)
	{
		sb.Append(StringDefinitions.GetFormatString("Aura_DamageOverTime",
			Shared.Text.DamageTypesArrayText.GetDescriptionText(DamagePerTick, false),
			Shared.Text.TimeTextHelper.SecondsToDescriptionText(TimeBetweenTicks)));
		return false;
	}
}
