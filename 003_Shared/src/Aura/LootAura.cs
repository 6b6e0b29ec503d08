/*
 * Strips the drop-table component from an entity when its args ask to disable base loot. On
 * removal it restores the component only if this aura removed it and the entity still exists.
 */
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Entity;
using Shared.Entity.Components;

namespace Shared.Aura;

public class LootAura : AbstractAura<EntityWrapper>
{
    private LootAuraArgs Args => (LootAuraArgs)BaseState.CurrentArgs;
    
    private LootAuraState State => (LootAuraState)BaseState;

    public LootAura(AuraBaseState state) : base(state)
    {
    }
    
    /// <summary>
    /// Empty override, so the base countdown of TimeLeft does not run for this aura.
    /// </summary>
    public override void Update(EntityWrapper target, float dt)
    {
	    
    }

    protected override void SetVisuals(EntityWrapper target, bool firstApply)
    {
	    
    }

    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
	    if (Args.DisableBaseLoot == true)
	    {
		    DisableBaseLoot(target);
	    }
    }
    
    public override void RemoveEffect(EntityWrapper target)
    {
	    if (Args.DisableBaseLoot == true && State.ReapplyMask == true && !target.MaskRef.HasFlags(Component.DropTable) && !target.Removed)
	    {
		    target.MaskRef.SetFlag(Component.DropTable);
	    }
    }

    protected override void OnArgsUpdated(EntityWrapper target)
    {
	    
    }

    private void DisableBaseLoot(EntityWrapper target)
    {
	    // ReapplyMask records that the flag was present, so RemoveEffect never adds a drop table
	    // the entity did not have.
	    if (target.MaskRef.HasFlags(Component.DropTable))
	    {
		    State.ReapplyMask = true;
		    target.MaskRef.RemoveFlag(Component.DropTable);
	    }
    }
}
