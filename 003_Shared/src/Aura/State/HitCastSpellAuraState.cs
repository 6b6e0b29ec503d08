/*
 * Runtime state for the hit-cast aura. It holds an internal cooldown countdown that starts at
 * zero. Merging and loading both keep the larger of the two timers, so combining states never
 * shortens a running cooldown.
 */
using Shared.Aura.Args;
using Shared.Models.Auras;
using System;

namespace Shared.Aura.State;

public class HitCastSpellAuraState : AuraBaseState
{
	public float CooldownTimer;

	public HitCastSpellAuraState(EntityAuraInfo info, HitCastSpellAuraArgs args) : base(args, info.Id, info.AuraTypeId, info.InstanceTypeId, info.AuraTriggers, info.StackableAmount, info.AuraStatusTypeId, info.RemoveIfNoOwner, info.DoNotSave)
	{
	}

	public override bool Merge(AuraBaseState other)
	{
		if (base.Merge(other))
		{
			// Casts the state itself, so this throws unless other is a HitCastSpellAuraState.
			var h = (HitCastSpellAuraState)other;
			CooldownTimer = MathF.Max(h.CooldownTimer, CooldownTimer);

			return true;
		}

		return false;
	}

	public override void LoadState(AuraBaseState other)
	{
		if (other is HitCastSpellAuraState h)
		{
			CooldownTimer = MathF.Max(h.CooldownTimer, CooldownTimer);
		}
		else
		{
			TrackLoadStateCastingError(nameof(HitCastSpellAuraState), other);
		}

		base.LoadState(other);
	}
}
