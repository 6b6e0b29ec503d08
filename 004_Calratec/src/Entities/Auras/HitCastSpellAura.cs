/*
 * Client-side on-hit proc aura. When the local player deals or takes a hit, it asks the shared
 * proc check (given the aura state, args and Globals.Random) whether to fire. If so, it casts a
 * generic instant spell that applies the configured aura to the attacker or to the player. Update
 * counts the state's CooldownTimer down by frame time. Two aura ids get special handling on dealt
 * hits: one casts a spell from an off-hand spell tome, and the other adds a damage-reduction aura
 * when a character flag is set.
 */
using System;
using Calratec.Entities.PlayerState;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Shared.Aura;
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Combat;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Parameters;
using Shared.Entity;
using Shared.Models.Auras;
using Shared.Models.Items;
using Shared.Models.Spells;

namespace Calratec.Entities.Auras;

public class HitCastSpellAura(EntityAuraInfo info, ApplyAuraContext context)
    : EntityAuraBase(info, context, new HitCastSpellAuraState(info, AuraArgsHelper.GetArgs<HitCastSpellAuraArgs>(info.GetStateArgs.Invoke(context))))
{
    private HitCastSpellAuraArgs Args => (HitCastSpellAuraArgs)BaseState.CurrentArgs;

    private HitCastSpellAuraState State => (HitCastSpellAuraState)BaseState;
    
    public override void Update(EntityWrapper target, float dt)
    {
        base.Update(target, dt);
        // Decremented by frame time on every update; the shared proc check receives this same
        // state object.
        State.CooldownTimer -= dt;
    }
    
    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
        
    }
    
    public override void RemoveEffect(EntityWrapper target)
    {

    }

    public override void OnAuraHitDealtTriggerFire(DamageInfo damageInfo)
    {
        var selfEntity = damageInfo.SourceEntity;
        
        if (selfEntity is null)
        {
            return;
        }

        // Only hits dealt by the local player's own entity can proc on this client.
        if (GameState.LocalPlayer.EntityId != selfEntity.Id)
        {
            return;
        }

        // The proc check runs before the aura-specific branches, so its outcome, and any cooldown
        // it sets, comes before the alive and weapon checks below.
        if (!CheckCanProcAndSetCooldown(damageInfo))
        {
            return;
        }
        
        var targetEntity = damageInfo.Victim;

        // Tome branch: casts the off-hand spell tome's own spell toward the controller's action
        // direction instead of the configured aura, then returns without calling HandleProc.
        if (BaseState.BaseAuraId == "aura:favour:tome_melee_cast")
        {
            if (selfEntity.Removed || selfEntity.Health <= 0)
            {
                return;
            }
            
            var offhandWeapon = PlayerEquipmentHelper.GetOffHandWeapon();
            var spellId = offhandWeapon?.Data.Equippable?.WeaponStats?.SpellTomeArgs?.SpellId;

            // Needs an off-hand item that is a SpellTome weapon with a non-empty spell id; if any
            // piece is missing, the proc ends silently.
            if (offhandWeapon is null
                || offhandWeapon.Data.Equippable?.WeaponStats?.Class.Type != WeaponTypeEnum.SpellTome
                || string.IsNullOrEmpty(spellId))
            {
                return;
            }

            var direction = Globals.Game.PlayerController.ActionDirection;
            
            PlayerState.PlayerStates.SpellTomeState.Cast(Globals.Game.PlayerController, selfEntity, direction, offhandWeapon.Data.Equippable.WeaponStats, offhandWeapon, false);
            
            return;
        }

        // Deep-wounds branch: when the local flag is set, it also applies the damage-reduction
        // aura to the victim, then falls through to the normal proc below.
        if (BaseState.BaseAuraId == "aura:favour:deep_wounds_applicator")
        {
            if (LocalPlayerFlags.HasFlag("sword_bleed_damage_reduction"))
            {
                SpellManager.CastSpell("spell:hit_cast_spell_generic", damageInfo.HitPosition, selfEntity.Direction, selfEntity, null,
                    new InstantSingleTargetSpellArgs()
                    {
                        ApplyAura = new() { AuraId = "aura:favour:deep_wounds:damage_reduction" }
                    }, overrideAttackSpellArgs: null, worldId: targetEntity.System.WorldId, target: targetEntity.Id, canHit: ProjectileHitFlags.CheckStats);
            }
        }

        HandleProc(damageInfo, targetEntity, selfEntity);
    }

    public override void OnAuraHitTakenTriggerFire(DamageInfo damageInfo)
    {
        // For hits taken the roles swap: the victim must be the local player, and the attacker,
        // which may be null, becomes the proc target.
        var selfEntity = damageInfo.Victim;
        
        if (GameState.LocalPlayer.EntityId != selfEntity.Id)
        {
            return;
        }
        
        if (!CheckCanProcAndSetCooldown(damageInfo))
        {
            return;
        }
        
        var targetEntity = damageInfo.SourceEntity;
        
        HandleProc(damageInfo, targetEntity, selfEntity);
    }

    private bool CheckCanProcAndSetCooldown(DamageInfo damageInfo)
    {
        return SharedHitCastSpell.CheckCanProcAndSetCooldown(damageInfo, State, Args, Globals.Random);
    }

    private void HandleProc(DamageInfo damageInfo, EntityWrapper? targetEntity, EntityWrapper selfEntity)
    {
        // Attacker mode casts on the other entity in that entity's world, and a null target logs a
        // warning and skips the cast. Self mode casts on the player and adds CheckSelfCast to the
        // hit flags. Any other Target value does nothing.
        if (Args.Target is Target.Attacker)
        {
            if (targetEntity is null)
            {
                DorleZa.Shared.Helpers.WarningHelper.Warning($"Aura '{State.BaseAuraId}' proc failed. Expected a target entity.");
                return;
            }
            
            SpellManager.CastSpell("spell:hit_cast_spell_generic", damageInfo.HitPosition, selfEntity.Direction, selfEntity, null,
                new InstantSingleTargetSpellArgs()
                {
                    ApplyAura = new() { AuraId = Args.AuraId, OverrideArgs = Args.OverrideAuraArgs }
                }, overrideAttackSpellArgs: null, worldId: targetEntity.System.WorldId, target: targetEntity.Id, canHit: ProjectileHitFlags.CheckStats);
        }
        else if (Args.Target is Target.Self)
        {
            SpellManager.CastSpell("spell:hit_cast_spell_generic", damageInfo.HitPosition, selfEntity.Direction, selfEntity, null,
                new InstantSingleTargetSpellArgs()
                {
                    ApplyAura = new() { AuraId = Args.AuraId, OverrideArgs = Args.OverrideAuraArgs }
                }, overrideAttackSpellArgs: null, worldId: selfEntity.System.WorldId, target: selfEntity.Id, canHit: ProjectileHitFlags.CheckStats | ProjectileHitFlags.CheckSelfCast);
        }
    }
}
