/*
 * Vulture counterpart of the Potmen control args. ControlType picks an aggro or an assist tooltip
 * string, and merging only takes the other priority.
 */
using Shared.Text;
using System;
using System.Text;
using Shared.Models.Auras;

namespace Shared.Aura.Args;

public class ControlVulturesAuraArgs : AbstractAuraArgs
{
	public VultureControlType ControlType;

	public override bool Merge(AbstractAuraArgs other)
	{
		return base.Merge(other);
	}

	protected override bool GetText(StringBuilder sb, ApplyAuraContext? context)
	{
		// A cast ControlType value outside the two members throws NotImplementedException.
		sb.Append(StringDefinitions.GetString(ControlType switch
		{
			VultureControlType.AttackTarget => "Aura_Description_ControlVulture_Aggro",
			VultureControlType.AssistTarget => "Aura_Description_ControlVulture_Assist",
			_ => throw new NotImplementedException()
		}));

		return false;
	}

	public enum VultureControlType : byte
	{
		AttackTarget,
		AssistTarget
	}
}
