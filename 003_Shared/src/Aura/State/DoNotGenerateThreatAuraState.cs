/*
 * AuraBaseState for the DoNotGenerateThreat aura, built from an aura definition and its args. It
 * adds no fields, and its LoadState only calls the base.
 */
using Shared.Aura;
using Shared.Aura.Args;
using Shared.Models.Auras;

namespace Shared.Aura.State;

public class DoNotGenerateThreatAuraState : AuraBaseState
{
	public DoNotGenerateThreatAuraState(EntityAuraInfo info, DoNotGenerateThreatAuraArgs args) : 
		base(args, info.Id, info.AuraTypeId, info.InstanceTypeId, info.AuraTriggers, 
			info.StackableAmount, info.AuraStatusTypeId, info.RemoveIfNoOwner, info.DoNotSave)
	{
	}

	public override void LoadState(AuraBaseState other)
	{
		base.LoadState(other);
	}
}
