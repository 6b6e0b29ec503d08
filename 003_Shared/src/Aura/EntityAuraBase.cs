using Shared.Aura.State;
using Shared.Models.Auras;
using Shared.Entity;

namespace Shared.Aura;

/// <summary>
/// Shared base of the entity auras: copies the owner id into the args and drives the optional
/// visuals for every aura built on it. The client's aura types hand each aura its visuals; the
/// server's auras have none.
/// </summary>
public abstract class EntityAuraBase : AbstractAura<EntityWrapper>
{
    public IAuraVisuals? Visuals;

    protected EntityAuraBase(EntityAuraInfo info, ApplyAuraContext context, AuraBaseState state) : base(state)
    {
        BaseState.CurrentArgs.OwnerEntityId = context.OwnerEntityId;
    }

    /// <summary>
    /// An aura whose state is the plain state built from its info and these args.
    /// </summary>
    protected EntityAuraBase(EntityAuraInfo info, ApplyAuraContext context, Shared.Aura.Args.AbstractAuraArgs args)
        : this(info, context, new AuraBaseState(args, info.Id, info.AuraTypeId, info.InstanceTypeId, info.AuraTriggers, info.StackableAmount, info.AuraStatusTypeId, info.RemoveIfNoOwner, info.DoNotSave))
    {
    }

    /// <summary>
    /// This overload never sets OwnerEntityId, so the args keep whatever owner they already
    /// carried.
    /// </summary>
    protected EntityAuraBase(EntityAuraInfo info, AuraBaseState state)  : base(state)
    {
    }

    public override void Update(EntityWrapper target, float dt)
    {
        base.Update(target, dt);
        // Visuals update after the base update, so they see the state that update left behind.
        Visuals?.Update(target, dt);
    }

    protected override void SetVisuals(EntityWrapper target, bool firstApply)
    {
        if (firstApply)
        {
            // Only the first apply passes IsStatic; reapplications use the lighter visuals call.
            Visuals?.OnAuraFirstApplyVisuals(target, IsStatic);
        }
        else
        {
            Visuals?.OnAuraApplyVisuals(target);
        }
    }

    public override void OnAuraFinished(EntityWrapper target)
    {
        Visuals?.OnAuraFinished(target);
    }

    public override void Dispose()
    {
        Visuals?.Dispose();
    }
}
