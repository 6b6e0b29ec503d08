/*
 * AuraBaseState for the ControlPotmen aura, adding an AbilityTimer. LoadState does not carry
 * AbilityTimer over, because the override only calls the base.
 */
using Shared.Aura;
using Shared.Aura.Args;
using Shared.Models.Auras;

namespace Shared.Aura.State;

public class ControlPotmenAuraState : AuraBaseState
{
	public float AbilityTimer;
    
	public ControlPotmenAuraState(EntityAuraInfo info, ControlPotmenAuraArgs args) : 
		base(args, info.Id, info.AuraTypeId, info.InstanceTypeId, info.AuraTriggers, 
			info.StackableAmount, info.AuraStatusTypeId, info.RemoveIfNoOwner, info.DoNotSave)
	{
	}

	public override void LoadState(AuraBaseState other)
	{
		base.LoadState(other);
	}
}
