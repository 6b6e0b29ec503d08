/*
 * Runtime state for a healing-over-time aura. It holds a countdown to the next tick that starts at
 * the args' interval. After a successful base merge the timer is shortened to the incoming
 * interval when it is longer, and loading resets the timer to the loaded state's interval.
 */
using System.Text.Json.Serialization;
using Shared.Aura.Args;
using Shared.Models.Auras;

namespace Shared.Aura.State;

public class HealingOverTimeAuraState : AuraBaseState
{
	public float HealingTimer;

	public HealingOverTimeAuraState(EntityAuraInfo info, HealingOverTimeAuraArgs args) : base(args, info.Id, info.AuraTypeId, info.InstanceTypeId, info.AuraTriggers, info.StackableAmount, info.AuraStatusTypeId, info.RemoveIfNoOwner, info.DoNotSave)
	{
		HealingTimer = args.TimeBetweenTicks;
	}

	public override bool Merge(AuraBaseState other)
	{
		if (base.Merge(other))
		{
			var h = (HealingOverTimeAuraArgs)other.CurrentArgs;
			// For example, 4 s left with an incoming 2 s interval becomes 2 s, while 1 s left
			// stays 1 s.
			if (HealingTimer > h.TimeBetweenTicks)
			{
				HealingTimer = h.TimeBetweenTicks;
			}

			return true;
		}

		return false;
	}

	public override void LoadState(AuraBaseState other)
	{
		if (other is HealingOverTimeAuraState h)
		{
			var defaultArgs = (HealingOverTimeAuraArgs)h.CurrentArgs;
			HealingTimer = defaultArgs.TimeBetweenTicks;
		}
		else
		{
			TrackLoadStateCastingError(nameof(HealingOverTimeAuraState), other);
		}

		base.LoadState(other);
	}
}
