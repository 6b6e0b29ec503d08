using Shared.Aura.Args;
using Shared.Models.Auras;

namespace Shared.Aura.State;

/// <summary>
/// State for the character-flag aura, built from entity aura info and its args. It adds nothing and
/// leaves merging and loading to the base state.
/// </summary>
public class SetCharacterFlagAuraState : AuraBaseState
{
	public SetCharacterFlagAuraState(EntityAuraInfo info, SetCharacterFlagAuraArgs args) : base(args, info.Id, info.AuraTypeId, info.InstanceTypeId, info.AuraTriggers, info.StackableAmount, info.AuraStatusTypeId, info.RemoveIfNoOwner, info.DoNotSave)
	{
	}
	
	public override void LoadState(AuraBaseState other)
	{
		base.LoadState(other);
	}
}
