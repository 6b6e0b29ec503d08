using System.Text.Json.Serialization;
using Shared.Aura.Args;
using Shared.Models.Auras;

namespace Shared.Aura.State;

/// <summary>
/// State for the root aura, built from entity aura info and its args. It adds nothing and leaves
/// merging and loading to the base state.
/// </summary>
public class RootAuraState : AuraBaseState
{
	public RootAuraState(EntityAuraInfo info, RootAuraArgs args) : base(args, info.Id, info.AuraTypeId, info.InstanceTypeId, info.AuraTriggers, info.StackableAmount, info.AuraStatusTypeId, info.RemoveIfNoOwner, info.DoNotSave)
	{
	}

	public override void LoadState(AuraBaseState other)
	{
		base.LoadState(other);
	}
}
