/*
 * AuraBaseState for the Elite aura, adding an OldColor and an AbilityTimer. LoadState only calls
 * the base, so neither field is carried over from the other state.
 */
using Microsoft.Xna.Framework;
using Shared.Aura;
using Shared.Aura.Args;
using Shared.Models.Auras;

namespace Shared.Aura.State;

public class EliteAuraState : AuraBaseState
{
	public Color OldColor;
	public float AbilityTimer;
	
	public EliteAuraState(EntityAuraInfo info, EliteAuraArgs args) : 
		base(args, info.Id, info.AuraTypeId, info.InstanceTypeId, info.AuraTriggers, 
			info.StackableAmount, info.AuraStatusTypeId, info.RemoveIfNoOwner, info.DoNotSave)
	{
	}

	public override void LoadState(AuraBaseState other)
	{
		base.LoadState(other);
	}
}
