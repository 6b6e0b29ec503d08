using Shared.Aura.Args;
using Shared.Models.Auras;

namespace Shared.Aura.State;

/// <summary>
/// State for stat-change auras that only forwards entity aura info and args to the base
/// constructor.
/// </summary>
public class StatsChangeAuraState : AuraBaseState
{
	public StatsChangeAuraState(EntityAuraInfo info, StatsChangeAuraArgs args) : base(args, info.Id, info.AuraTypeId, info.InstanceTypeId, info.AuraTriggers, info.StackableAmount, info.AuraStatusTypeId, info.RemoveIfNoOwner, info.DoNotSave)
	{
	}
}
