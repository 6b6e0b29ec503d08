/*
 * AuraBaseState for the Enraged aura, adding an OldColor field. LoadState does not carry OldColor
 * over, because the override only calls the base.
 */
using Microsoft.Xna.Framework;
using Shared.Aura;
using Shared.Aura.Args;
using Shared.Models.Auras;

namespace Shared.Aura.State;

public class EnragedAuraState : AuraBaseState
{
	public Color OldColor;
    
	public EnragedAuraState(EntityAuraInfo info, EnragedAuraArgs args) : 
		base(args, info.Id, info.AuraTypeId, info.InstanceTypeId, info.AuraTriggers, 
			info.StackableAmount, info.AuraStatusTypeId, info.RemoveIfNoOwner, info.DoNotSave)
	{
	}

	public override void LoadState(AuraBaseState other)
	{
		base.LoadState(other);
	}
}
