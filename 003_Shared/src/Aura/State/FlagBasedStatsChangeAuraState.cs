/*
 * AuraBaseState for the FlagBasedStatsChange aura, built from an aura definition and its args,
 * with no added fields or overrides.
 */
using Shared.Aura;
using Shared.Aura.Args;
using Shared.Models.Auras;

namespace Shared.Aura.State;

public class FlagBasedStatsChangeAuraState : AuraBaseState
{
	public FlagBasedStatsChangeAuraState(EntityAuraInfo info, FlagBasedStatsChangeAuraArgs args) : 
		base(args, info.Id, info.AuraTypeId, info.InstanceTypeId, info.AuraTriggers, 
			info.StackableAmount, info.AuraStatusTypeId, info.RemoveIfNoOwner, info.DoNotSave)
	{
	}
}
