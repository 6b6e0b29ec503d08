/*
 * Removes the collision component from an entity while the aura is on and puts it back on removal,
 * but only if this aura was the one that took it off. When its args ask for it, the aura also ends
 * itself once the entity is no longer thrown.
 */
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Entity;
using Shared.Entity.Components;

namespace Shared.Aura;

public class IgnoreCollisionsAura : AbstractAura<EntityWrapper>
{
    private IgnoreCollisionsAuraArgs Args => (IgnoreCollisionsAuraArgs)BaseState.CurrentArgs;
    
    private IgnoreCollisionsAuraState State => (IgnoreCollisionsAuraState)BaseState;

    public IgnoreCollisionsAura(AuraBaseState state) : base(state)
    {
    }
    
    /// <summary>
    /// Replaces the base Update without calling it, so TimeLeft is not counted down for this aura.
    /// </summary>
    public override void Update(EntityWrapper target, float dt)
    {
	    if (target.IsThrown == false && Args.DisableWhenNotThrown == true)
	    {
		    State.ForceDone = true;
		    return;
	    }
    }

    protected override void SetVisuals(EntityWrapper target, bool firstApply)
    {
	    
    }

    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
	    // On a later apply with the flag already gone, ReapplyCollisions keeps the value recorded
	    // earlier.
	    if (target.MaskRef.HasFlags(Component.Collision))
	    {
		    State.ReapplyCollisions = true;
		    target.MaskRef.RemoveFlag(Component.Collision);
	    }
	    else if (firstApply)
	    {
		    State.ReapplyCollisions = false;
	    }
    }

    public override void RemoveEffect(EntityWrapper target)
    {
	    if (State.ReapplyCollisions && !target.MaskRef.HasFlags(Component.Collision) && !target.Removed)
	    {
		    target.MaskRef.SetFlag(Component.Collision);
	    }
    }

    protected override void OnArgsUpdated(EntityWrapper target)
    {
	    
    }
}
