/*
 * Args that mark a unit as elite, with multipliers, an optional tint, an elite type and extra
 * stats. Merging takes the incoming color and type, folds its stat modifications into StatsToAdd,
 * and leaves the multipliers unchanged.
 */
using Shared.Models.Stats;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Shared.Helpers;
using Shared.Models.Auras;
using Shared.Text;

namespace Shared.Aura.Args;

public class EliteAuraArgs : AbstractAuraArgs
{
	public float HealthMultiplier;
	public float AttackSpeedMultiplier;
	public float DamageMultiplier;
	public float MovementSpeedMultiplier;
	public Color? Color;
	public EliteType EliteType;

	public required Dictionary<string, StatModificationData> StatsToAdd;

	public override bool Merge(AbstractAuraArgs other)
	{
		var args = AuraArgsHelper.GetArgs<EliteAuraArgs>(other, nameof(Merge));

		// Overwritten even when the incoming Color is null.
		Color = args.Color;
		EliteType = args.EliteType;
		StatsHelper.MergeStatModifications(StatsToAdd, args.StatsToAdd);

		return base.Merge(other);
	}

	protected override bool GetText(StringBuilder sb, ApplyAuraContext? context)
	{
		sb.Append(StringDefinitions.GetString("Aura_Elite"));
		return false;
	}
}
