/*
 * State for a damage-over-time aura: a countdown to the next tick and a cached per-tick damage.
 * Merging clamps the countdown so the next tick never comes later than the incoming aura's. It
 * also clears the cache, so GetTickDamage recomputes it from the merged args.
 */
using Shared.Analytics;
using Shared.Aura;
using Shared.Aura.Args;
using Shared.Combat;
using Shared.Entity;
using Shared.Models.Auras;

namespace Shared.Aura.State;

public class DamageOverTimeAuraState : AuraBaseState
{
	public float DamageTimer;
	public DamageTypesArray? TickDamage;
    
	public DamageOverTimeAuraState(EntityAuraInfo info, DamageOverTimeAuraArgs args) : 
		base(args, info.Id, info.AuraTypeId, info.InstanceTypeId, info.AuraTriggers, 
			info.StackableAmount, info.AuraStatusTypeId, info.RemoveIfNoOwner, info.DoNotSave)
	{
		DamageTimer = args.TimeBetweenTicks;
	}
	public override bool Merge(AuraBaseState other)
	{
		if (base.Merge(other) == false)
		{
			return false;
		}
        
		DamageOverTimeAuraArgs args = (DamageOverTimeAuraArgs)other.CurrentArgs;
		
		// Example: a countdown of 0.8 merged with args that tick every 0.5 and a DoT state at 0.3
		// ends at 0.3.
		if (DamageTimer > args.TimeBetweenTicks)
		{
			DamageTimer = args.TimeBetweenTicks;
		}

		if (other is DamageOverTimeAuraState dotOther)
		{
			DamageTimer = Math.Min(dotOther.DamageTimer, DamageTimer);
			TickDamage = null;
		}
		return true;
	}

	public override void LoadState(AuraBaseState other)
	{
		if (other is DamageOverTimeAuraState casted)
		{
			DamageOverTimeAuraArgs args = (DamageOverTimeAuraArgs)casted.CurrentArgs;
			
			DamageTimer = args.TimeBetweenTicks;
			
			DamageTimer = casted.DamageTimer;
			TickDamage = casted.TickDamage;
		}
		else
		{
			TrackLoadStateCastingError(nameof(DamageOverTimeAuraState), other);
		}
		
		base.LoadState(other);
	}

	public DamageTypesArray GetTickDamage(EntityWrapper target, DamageOverTimeAuraArgs args)
	{
		if (TickDamage is null)
		{
			float divideBy;
			if(args.Duration < 0)
			{
				//Create a really high number, 
				//Watch how things will be destroyed LMAO
				divideBy = 1e6f;
			}
			else
			{
				// Example: a 5 second duration with ticks every 0.5 gives 10. The full 10-tick
				// damage goes through CalculateHitInfo once, is divided back down to one tick, and
				// is then cached.
				divideBy = args.Duration / args.TimeBetweenTicks;
			}
            
			// A zero duration returns zero damage and caches nothing, so the check runs again on
			// the next call.
			if (divideBy <= 0)
			{
				return DamageTypesArray.Zero;
			}
			
			HitInfo hit = SharedCombatHandler.CalculateHitInfo(target, 0, 0, 0, 0, default,
				AttackType.Undefined, args.DamagePerTick * divideBy, null);

			TickDamage = hit.Damage / divideBy;
		}

		return TickDamage;
	}
}
