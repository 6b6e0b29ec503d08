/*
 * State for item stat auras built from an ItemAura. It passes 1 for the stack amount, an empty
 * status type id, and false for the last two base arguments.
 */
using Shared.Aura.Args;
using Shared.Models.Auras;

namespace Shared.Aura.State;

public class ItemStatsChangeAuraState : AuraBaseState
{
	public ItemStatsChangeAuraState(ItemAura info, ItemStatsChangeAuraArgs args) : base(args, info.Id, info.AuraTypeId, info.InstanceTypeId, info.AuraTriggers, 1, string.Empty, false, false)
	{
	}

	public override void LoadState(AuraBaseState other)
	{
		base.LoadState(other);
	}
}
