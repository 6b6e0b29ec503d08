using Calratec.Database;
using Shared.Aura;
using Shared.Aura.State;
using Shared.Models.Auras;
using Shared.Entity;

namespace Calratec.Entities.Auras;

/// <summary>
/// Shared client base: copies the owner id into the args and drives the optional visual for every
/// aura built on it.
/// </summary>
public abstract class ClientEntityAuraBase : AbstractAura<EntityWrapper>
{
    protected readonly VisualEntityAura VisualAura;

    protected ClientEntityAuraBase(EntityAuraInfo info, ApplyAuraContext context, AuraBaseState state) : base(state)
    {
        BaseState.CurrentArgs.OwnerEntityId = context.OwnerEntityId;
        // A missing display entry leaves VisualAura null, so every later use goes through a
        // null-conditional call.
        var displayInfo = AuraDisplayInfoDataBase.GetDisplayInfoOrNull(info.AuraDisplayId);
        if (displayInfo is not null)
        {
            VisualAura = new VisualEntityAura(info.AuraTypeId, info.InstanceTypeId, displayInfo);
        }
    }

    /// <summary>
    /// An aura whose state is the plain state built from its info and these args.
    /// </summary>
    protected ClientEntityAuraBase(EntityAuraInfo info, ApplyAuraContext context, Shared.Aura.Args.AbstractAuraArgs args)
        : this(info, context, new AuraBaseState(args, info.Id, info.AuraTypeId, info.InstanceTypeId, info.AuraTriggers, info.StackableAmount, info.AuraStatusTypeId, info.RemoveIfNoOwner, info.DoNotSave))
    {
    }

    /// <summary>
    /// This overload never sets OwnerEntityId, so the args keep whatever owner they already
    /// carried.
    /// </summary>
    protected ClientEntityAuraBase(EntityAuraInfo info, AuraBaseState state)  : base(state)
    {
        var displayInfo = AuraDisplayInfoDataBase.GetDisplayInfoOrNull(info.AuraDisplayId);
        if (displayInfo is not null)
        {
            VisualAura = new VisualEntityAura(info.AuraTypeId, info.InstanceTypeId, displayInfo);
        }
    }

    public override void Update(EntityWrapper target, float dt)
    {
        base.Update(target, dt);
        // Visuals update after the base update, so they see the state that update left behind.
        VisualAura?.Update(target, dt);
    }

    protected override void SetVisuals(EntityWrapper target, bool firstApply)
    {
        if (firstApply)
        {
            // Only the first apply passes IsStatic; reapplications use the lighter visuals call.
            VisualAura?.OnAuraFirstApplyVisuals(target, IsStatic);
        }
        else
        {
            VisualAura?.OnAuraApplyVisuals(target);
        }
    }

    public override void OnAuraFinished(EntityWrapper target)
    {
        VisualAura?.OnAuraFinished(target);
    }

    public override void Dispose()
    {
        VisualAura?.Dispose();
    }
}
