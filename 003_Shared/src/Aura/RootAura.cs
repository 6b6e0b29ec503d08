/*
 * Roots an entity by making it Immovable and resetting DistanceWalked on apply.
 * _immovableWasApplied records whether this aura set the flag, so removal clears only immovability
 * that this aura caused.
 */
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Models.Auras;
using Shared.Entity;

namespace Shared.Aura;

public class RootAura : EntityAuraBase
{
    public RootAura(EntityAuraInfo info, ApplyAuraContext context, AbstractAuraArgs? overrideState = null) : base(
        info, context,
        new RootAuraState(info, AuraArgsHelper.GetArgs<RootAuraArgs>(overrideState ?? info.GetStateArgs.Invoke(context))))
    {
    }

    private bool _immovableWasApplied;

    private RootAuraArgs Args => (RootAuraArgs)BaseState.CurrentArgs;

    private RootAuraState State => (RootAuraState)BaseState;


    protected override void OnArgsUpdated(EntityWrapper target)
    {
        
    }

    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
        // If the entity is already immovable from another source, it is left alone and removal
        // will not touch the flag.
        if (target.Immovable)
        {
            _immovableWasApplied = false;
            return;
        }
        
        _immovableWasApplied = true;
        target.Immovable = true;
        target.DistanceWalked = 0;
    }
    
    public override void RemoveEffect(EntityWrapper target)
    {
        if (_immovableWasApplied)
        {
            target.Immovable = false;
            // DistanceWalked is reset to 0 both when the root starts and when it ends.
            target.DistanceWalked = 0;
        }
    }
}
