using Shared.Aura;
using Shared.Aura.Args;
using Shared.Combat;
using Shared.Entity;
using Shared.Models.Auras;

namespace ObteRa.Models.Auras;

/// <summary>
/// Damage over time on the server, which deals it: each time its timer runs out the target takes
/// the tick's damage (the aura's whole damage, worked out once against the target, divided by its
/// ticks) from the aura's owner, and the timer starts again; the players hear of it as of any
/// damage the server deals.
/// </summary>
public class ServerDamageOverTimeAura(EntityAuraInfo info, ApplyAuraContext context, AbstractAuraArgs? overrideState = null)
    : DamageOverTimeAura(info, context, overrideState)
{
    public override void Update(EntityWrapper target, float dt)
    {
        State.DamageTimer -= dt;
        if (State.DamageTimer <= 0)
        {
            State.DamageTimer += Args.TimeBetweenTicks;
            var owner = Args.OwnerEntityId is { } ownerId ? target.System.GetEntityById(ownerId) : null;
            SharedCombatHandler.DoDamage(new DamageInfo(new DamageVfx { Type = Args.DamageVfxType }, DamageSourceType.Aura, target,
                new HitInfo { Damage = State.GetTickDamage(target, Args), Resisted = new DamageTypesArray() }, owner!, null, null, AttackType.Undefined));
        }

        base.Update(target, dt);
    }
}
