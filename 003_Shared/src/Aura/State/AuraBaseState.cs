/*
 * Holds the data every aura shares: identity strings, args, stack counts, the timer and the done
 * flags. Merge combines stacks and timer when a like aura is added again, and LoadState overwrites
 * them from another instance. Subclasses add their own fields and extend these two methods.
 */
using Shared.Analytics;
using Shared.Aura.Args;
using Shared.Models.Auras;

namespace Shared.Aura.State;

public class AuraBaseState
{
	public readonly AbstractAuraArgs CurrentArgs;
	public readonly AuraTrigger AuraTriggers;

	public readonly string BaseAuraId;

	public readonly string AuraTypeId;
	public readonly string AuraStatusTypeId;
		
	private bool _useTimer;
	/// <summary>
	/// Stays at float.MinValue when the duration is negative. Merge and LoadState read any negative
	/// TimeLeft as meaning no timer.
	/// </summary>
	public float TimeLeft = float.MinValue;

	public bool UseTimer => _useTimer;
	public bool RemoveIfNoOwner;
	public bool ForceDone = false;
	public bool IsRemoving = false;

	public int StackAmount;
	public int MaxStack;
	public readonly string InstanceTypeId;
	public bool DoNotSave;

	public AuraBaseState(AbstractAuraArgs args, string auraId, string auraTypeId, string instanceTypeId, AuraTrigger auraTrigger, int maxStack, string auraStatusTypeId, bool removeIfNoOwner, bool doNotSave)
	{
		if (maxStack < 0)
		{
			throw new ArgumentException("AuraBaseState: MaxStacks was set to less than 0");
		}
		
		CurrentArgs = args;
		
		BaseAuraId = auraId;
		
		InstanceTypeId = instanceTypeId;
		
		AuraTypeId = auraTypeId;

		if (CurrentArgs.Duration >= 0)
		{
			_useTimer = true;
			TimeLeft = CurrentArgs.Duration;
		}
		
		AuraStatusTypeId = auraStatusTypeId;
		RemoveIfNoOwner = removeIfNoOwner;
		DoNotSave = doNotSave;
		AuraTriggers = auraTrigger;

		// A max of 0 is raised to 1, so every aura can hold at least its first stack.
		MaxStack = maxStack == 0 ? 1 : maxStack;
		StackAmount = 1;
	}

	public virtual bool IsAuraDone()
	{
		return ForceDone || (UseTimer && TimeLeft <= 0);
	}

	public virtual bool Merge(AuraBaseState other)
	{
		MaxStack = Math.Max(other.MaxStack, MaxStack);
		// Example: 2 stacks plus 2 with a MaxStack of 3 gives 3. Stacks change even when the args
		// refuse to merge and the method returns false.
		StackAmount = Math.Min(StackAmount + other.StackAmount, MaxStack);
		if (CurrentArgs.Merge(other.CurrentArgs))
		{
			// Takes the incoming timer. The float.MinValue of an untimed aura turns the timer off.
			TimeLeft = other.TimeLeft;
			_useTimer = TimeLeft >= 0;
			return true;
		}

		return false;
	}
	public virtual void LoadState(AuraBaseState other)
	{
		MaxStack = Math.Max(other.MaxStack, MaxStack);
		// Unlike Merge, the loaded count replaces the current one instead of adding to it, still
		// capped at MaxStack.
		StackAmount = Math.Min(other.StackAmount, MaxStack);
		if (CurrentArgs.Merge(other.CurrentArgs))
		{
			TimeLeft = other.TimeLeft;
			_useTimer = TimeLeft >= 0;
		}
	}

	public virtual bool CanMerge(AuraBaseState other)
	{
		return CurrentArgs.CanMerge(other.CurrentArgs);
	}

	public virtual void TrackLoadStateCastingError(string className, AuraBaseState other)
	{
		AnalyticsManager.TrackError
			($"{className}.{nameof(LoadState)}: " +
			 $"Failed to cast other {nameof(AuraBaseState)} to the expected type." +
			 $"\r\nOther.BaseAuraId       = {other.BaseAuraId}" +
			 $"\r\nOther.AuraStatusTypeId = {other.AuraStatusTypeId}" +
			 $"\r\nOther.AuraTypeId       = {other.AuraTypeId}" +
			 $"\r\nOther.InstanceTypeId   = {other.InstanceTypeId}" +
			 $"\r\nthis.BaseAuraId        = {this.BaseAuraId}" +
			 $"\r\nthis.AuraStatusTypeId  = {this.AuraStatusTypeId}" +
			 $"\r\nthis.AuraTypeId        = {this.AuraTypeId}" +
			 $"\r\nthis.InstanceTypeId    = {this.InstanceTypeId}");
	}
}
