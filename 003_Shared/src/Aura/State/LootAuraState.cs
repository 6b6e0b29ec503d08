using Shared.Aura;
using Shared.Aura.Args;
using Shared.Models.Auras;

namespace Shared.Aura.State;

/// <summary>
/// State for the loot aura; ReapplyMask is a flag for the caller to read.
/// ReapplyMask is not restored by LoadState, so a loaded aura will not put back the drop-table
/// flag.
/// </summary>
public class LootAuraState : AuraBaseState
{
	public bool ReapplyMask;
    
	public LootAuraState(EntityAuraInfo info, LootAuraArgs args) : 
		base(args, info.Id, info.AuraTypeId, info.InstanceTypeId, info.AuraTriggers, 
			info.StackableAmount, info.AuraStatusTypeId, info.RemoveIfNoOwner, info.DoNotSave)
	{
	}

	public override void LoadState(AuraBaseState other)
	{
		base.LoadState(other);
	}
}
