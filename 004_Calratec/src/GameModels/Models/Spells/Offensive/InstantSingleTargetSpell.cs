/*
 * Client side of an instant spell aimed at one target. Cast checks and projectile creation are
 * handed to SharedInstantSingleTargetSpell, with OnHit passed as the hit callback. On a hit, OnHit
 * applies the spell's configured auras to the victim. GetToolTipText writes descriptions of those
 * same auras into a tooltip builder.
 */
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using Calratec.Multiplayer;
using StbTrueTypeSharp;
using System.Text;
using Shared.Helpers;
using Calratec.Combat;
using Shared.Combat.Projectiles.Models;
using Shared.Combat.Spells.Parameters;
using Calratec.GameModels.Managers;
using Shared.Models.Auras;
using Calratec.Database;
using Calratec.Data;
using Shared.Data;

namespace Calratec.GameModels.Models.Spells.Offensive;

public class InstantSingleTargetSpell : AbstractSpell
{
    public override CanCastSpellResult CanCast(SpellCastingContext context)
    {
        return SharedInstantSingleTargetSpell.CanCast(context);
    }

    protected override void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
    {
        // The flag passed to the shared cast is true when the local player is either the caster or
        // the spell's target. For example, it is true when an enemy casts at the local player.
        SharedInstantSingleTargetSpell.Cast(projectileSystem, context, castSpellArgs, PlayerHelper.IsLocalPlayer(context.CastingEntity)||context.Target==GameState.LocalPlayer.EntityId, OnHit);
    }

    /// <summary>
    /// Hit callback given to the shared cast. It does nothing when the args are not
    /// InstantSingleTargetSpellArgs, when the spell is flagged as owned by another peer, or when
    /// the hit carries no victim.
    /// </summary>
    public static void OnHit(ProjectileHitData hitData, CastSpell spell)
    {
        if (spell.Context.SpellTypeArgs is not InstantSingleTargetSpellArgs args)
        {
            return;
        }

        if (spell.OwnedByOtherPeer)
        {
            return;
        }

        var victim = hitData.Victim;

        if (null == victim)
        {
            return;
        }

        // Both ApplyAura and ApplyAuras are honored. The single aura is applied first, then each
        // list entry in order. When the spell has no Owner, a null owner id is passed.
        var applyAura = args.ApplyAura;
        if (null != applyAura)
        {
            AuraManager.TryApplyAuraToEntity(applyAura.AuraId, victim, spell.Owner?.Id, applyAura.OverrideArgs);
        }

        var applyAuras = args.ApplyAuras;
        if (null != applyAuras)
        {
            foreach (var applyAura2 in applyAuras)
            {
                AuraManager.TryApplyAuraToEntity(applyAura2.AuraId, victim, spell.Owner?.Id, applyAura2.OverrideArgs);
            }
        }
    }

    public override void GetToolTipText(StringBuilder sb, object spellArgs)
    {
        if (spellArgs is not InstantSingleTargetSpellArgs args) return;
        // The single aura is described only when its id is not blank. Ids are resolved through
        // GetAuraOrMissing.
        if (args.ApplyAura is { } spellApplyAura && !string.IsNullOrWhiteSpace(spellApplyAura.AuraId))
        {
            var aura = AuraDataBase.GetAuraOrMissing(spellApplyAura.AuraId);
            // The description context uses the local player's entity id as owner, not the
            // caster's.
            aura.GetTextDescription(sb, new ApplyAuraContext
            {
                SpellBridge = ClientSpellManagerBridge.Instance,
                OwnerEntityId = GameState.LocalPlayer.EntityId
            });
        }

        var applyAuras = args.ApplyAuras;
        if (null != applyAuras)
        {
            foreach (var spellApplyAura2 in applyAuras)
            {
                // A blank id skips only that entry; the rest of the list is still described.
                if (string.IsNullOrWhiteSpace(spellApplyAura2.AuraId)) continue;

                var aura2 = AuraDataBase.GetAuraOrMissing(spellApplyAura2.AuraId);
                aura2.GetTextDescription(sb, new ApplyAuraContext
                {
                    SpellBridge = ClientSpellManagerBridge.Instance,
                    OwnerEntityId = GameState.LocalPlayer.EntityId
                });
            }
        }
    }
}
