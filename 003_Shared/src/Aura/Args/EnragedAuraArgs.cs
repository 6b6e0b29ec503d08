/*
 * Args for an enrage bonus. Merging keeps only a strictly larger Multiplier and takes its color
 * and priority with it; an equal or smaller multiplier returns false.
 */
using Shared.Text;
using System.Text;
using Microsoft.Xna.Framework;
using Shared.Models.Auras;

namespace Shared.Aura.Args;

public class EnragedAuraArgs : AbstractAuraArgs
{
	public required float Multiplier;
	public Color? Color;

	public override bool Merge(AbstractAuraArgs other)
	{
		var args = AuraArgsHelper.GetArgs<EnragedAuraArgs>(other, nameof(Merge));
		if (args.Multiplier > Multiplier)
		{
			Color = args.Color;
			Multiplier = args.Multiplier;
		}
		else
		{
			return false;
		}

		return base.Merge(other);
	}

	protected override bool GetText(StringBuilder sb, ApplyAuraContext? context)
	{
		sb.Append(StringDefinitions.GetString("Aura_Enraged"));
		return false;
	}
}
