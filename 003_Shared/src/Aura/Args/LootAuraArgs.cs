/*
 * Loot args with one flag that stays true once either side of a merge has it set. They add no
 * tooltip text.
 */
using System.Text;
using Shared.Models.Auras;

namespace Shared.Aura.Args;

public class LootAuraArgs : AbstractAuraArgs
{
	public bool DisableBaseLoot;

	public override bool Merge(AbstractAuraArgs other)
	{
		var otherArgs = AuraArgsHelper.GetArgs<LootAuraArgs>(other, nameof(Merge));
		DisableBaseLoot |= otherArgs.DisableBaseLoot;

		return base.Merge(other);
	}

	protected override bool GetText(StringBuilder sb, ApplyAuraContext? context)
	{
		return false;
	}
}
