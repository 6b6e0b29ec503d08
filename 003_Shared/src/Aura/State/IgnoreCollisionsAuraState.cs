/*
 * Runtime state for the collision-ignoring aura. It adds a ReapplyCollisions flag to the base
 * state and passes construction and loading straight through.
 */
using Shared.Aura.Args;
using Shared.Models.Auras;

namespace Shared.Aura.State;

public class IgnoreCollisionsAuraState : AuraBaseState
{
	public bool ReapplyCollisions;

	public IgnoreCollisionsAuraState(EntityAuraInfo info, IgnoreCollisionsAuraArgs args) : base(args, info.Id, info.AuraTypeId, info.InstanceTypeId, info.AuraTriggers, info.StackableAmount, info.AuraStatusTypeId, info.RemoveIfNoOwner, info.DoNotSave)
	{
	}

	public override void LoadState(AuraBaseState other)
	{
		base.LoadState(other);
	}
}
