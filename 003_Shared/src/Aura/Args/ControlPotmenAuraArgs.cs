/*
 * Args for an aura that makes the Potmen attack or assist a target. The tooltip is a fixed
 * localized line chosen by ControlType, and merging only takes the other priority.
 */
using Shared.Text;
using System;
using System.Text;
using Shared.Models.Auras;

namespace Shared.Aura.Args;

public class ControlPotmenAuraArgs : AbstractAuraArgs
{
	public PotmenControlType ControlType;

	public override bool Merge(AbstractAuraArgs other)
	{
		return base.Merge(other);
	}

	protected override bool GetText(StringBuilder sb, ApplyAuraContext? context)
	{
		// A ControlType value outside the two enum members throws here.
		sb.Append(StringDefinitions.GetString(ControlType switch
		{
			PotmenControlType.AttackTarget => "Aura_Description_ControlPotmen_Aggro",
			PotmenControlType.AssistTarget => "Aura_Description_ControlPotmen_Assist",
			_ => throw new NotImplementedException()
		}));

		return false;
	}


	public enum PotmenControlType : byte
	{
		AttackTarget,
		AssistTarget
	}
}
