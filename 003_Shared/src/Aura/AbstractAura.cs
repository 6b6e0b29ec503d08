/*
 * Defines the shared life cycle of an aura acting on a target of type T, with all of its data kept
 * in an AuraBaseState. A caller applies the aura through OnApply, ticks it with Update until
 * IsDone reports true, and folds in a second instance of the same aura with CanMerge and Merge.
 * Subclasses supply SetVisuals, ApplyEffect and RemoveEffect. AuraArgsHelper casts loosely typed
 * args to the type an aura expects.
 */
using System.Runtime.CompilerServices;
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Combat;
using Shared.Entity;
using Shared.Models.Auras;

namespace Shared.Aura;

public abstract class AbstractAura<T>
{
	public readonly AuraBaseState BaseState;
	
	public bool IsStatic;
	/// <summary>
	/// Set by the first OnApply, so visuals are set up only once and every later apply passes
	/// firstApply as false.
	/// </summary>
	public bool HasAppliedOnce = false;
	
	
	protected abstract void SetVisuals(T target, bool firstApply);
    protected abstract void ApplyEffect(T target, bool firstApply);
	public abstract void RemoveEffect(T target);
    
    public AbstractAura(AuraBaseState state)
    {
	    BaseState = state;
	    // A zero duration marks the aura done from the start. A negative duration leaves the state
	    // without a timer, so the aura runs until something forces it done.
	    if (BaseState.CurrentArgs.Duration == 0)
	    {
		    BaseState.ForceDone = true;
	    }
    }

    /// <summary>
    /// A plain base state from the aura's definition, with the args its context gave and the
    /// context's owner.
    /// </summary>
    public AbstractAura(EntityAuraInfo info, ApplyAuraContext context, AbstractAuraArgs args)
	    : this(new AuraBaseState(args, info.Id, info.AuraTypeId, info.InstanceTypeId, info.AuraTriggers, info.StackableAmount,
		    info.AuraStatusTypeId, info.RemoveIfNoOwner, info.DoNotSave))
    {
	    BaseState.CurrentArgs.OwnerEntityId = context.OwnerEntityId;
    }

    public virtual void Update(T target, float dt)
    {
	    // Counts TimeLeft down only for timed auras; IsDone turns true once it reaches zero or
	    // below.
	    if (BaseState.UseTimer == true)
	    {
		    BaseState.TimeLeft -= dt;
	    }
    }

    public void OnApply(T target)
    {
	    if (HasAppliedOnce == true)
	    {
		    ApplyEffect(target, false);
		    return;
	    }
		
	    HasAppliedOnce = true;
	    SetVisuals(target, true);
	    ApplyEffect(target, true);
    }

    public virtual void OnAuraHitDealtTriggerFire(DamageInfo damageInfo)
    {
	    
    }
    
    public virtual void OnAuraHitTakenTriggerFire(DamageInfo damageInfo)
    {
	    
    }

    public virtual void OnAuraEntityRemoved(T target, EntityRemoveType removeType)
    {
	    
    }

    public virtual void OnAuraFinished(T target)
    {
	    
    }

    public virtual void Dispose()
    {
	    
    }

    protected virtual void OnArgsUpdated(T target)
    {
	    
    }
    public virtual void BeforeRender()
    {
	    
    }
    
    public bool Merge(AbstractAura<T> aura, T target)
    {
	    // The state updates its stacks even when this returns false. OnArgsUpdated and the visual
	    // refresh run only when the args actually merged.
	    if (BaseState.Merge(aura.BaseState))
	    {
		    OnArgsUpdated(target);
		    SetVisuals(target, false);
		    return true;
	    }
	    
	    return false;
    }
    
    public bool CanMerge(AbstractAura<T> aura, T target)
    {
	    return BaseState.CanMerge(aura.BaseState);
    }

    public bool IsDone()
    {
	    return BaseState.IsAuraDone();
    }
    

    public override string ToString()
    {
	    return BaseState.UseTimer ? $"{GetType().Name}, {BaseState.TimeLeft}" : $"{GetType().Name}";
    }

    public virtual bool IsImmune(T target)
    {
	    return false;
    }
}

public static class AuraArgsHelper
{
	private class AuraArgumentsException(string message) : Exception(message);
	
	/// <summary>
	/// Returns args unchanged when it already is T, and otherwise throws with the calling member's
	/// name, which the compiler fills in through CallerMemberName.
	/// </summary>
	public static T GetArgs<T>(object args, [CallerMemberName] string caller = "")
	{
		T result;
		if (args is T casted)
		{
			result = casted;
		}
		else
		{
			throw new AuraArgumentsException($"Expected aura arg type {typeof(T)} but got {args.GetType()}. '{caller}'");
		}

		return result;
	}
}
