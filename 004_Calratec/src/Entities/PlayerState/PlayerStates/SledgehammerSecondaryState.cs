/*
 * Runs the sledgehammer's special attack, which spends energy and casts a shockwave spell in front
 * of the player. OnEnter stops movement, reports the secondary action, locks direction, sets a
 * timer of 1.6 times the swing, and raises an attack-cast event marked as special. Cast deducts
 * energy and may fire an extra projectile when a flag is set. It builds either a linear or a
 * standard shockwave, fires its on-use spells, and casts the weapon spell two units ahead. When
 * the timer ends, Update transitions and clears every input buffer.
 */
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Models;
using Shared.Combat.Spells.Casting;
using Shared.Helpers;
using Shared.Models.Items;
using Shared.Models.Spells;

namespace Calratec.Entities.PlayerState.PlayerStates;

public class SledgehammerSecondaryState : AttackState
{
    public SledgehammerSecondaryState(PlayerController playerController, PlayerStateMachine stateMachine) : 
        base(playerController, stateMachine)
    {
        TransitionNormal = new PlayerTransition(stateMachine, "SledgehammerSecondaryState", "NormalState");
        TransitionDash = new PlayerTransition(stateMachine, "SledgehammerSecondaryState", "DashState");
    }

    /// <summary>
    /// Cost is the weapon's special cost plus the WeaponEnergyCost stat; 20 with a stat of -5 costs
    /// 15.
    /// </summary>
    protected override float GetEnergyCost()
    {
        return Controller.WeaponAttackState.WeaponStats.SpecialEnergyCost + Entity.Stats.Get("WeaponEnergyCost");
    }

    public override void OnEnter()
    {
        base.OnEnter();
        Entity.System.General[Entity.Eid].Acceleration = Vector3.Zero;
        Entity.System.General[Entity.Eid].Velocity = Vector3.Zero;
        
        PlayerActionService.SendSledgehammerSecondary(Controller.ActionDirection);
        Controller.OnSledgehammerSecondary(Controller.ActionDirection);

        Timer = Entity.Stats.GetCalculatedWeaponCooldownTimer(Controller.WeaponAttackState.WeaponStats.SwingTimer * 1.6f);
        Controller.LockDirection = true;

        Controller.OnAttackCast(new OnAttackCastArgs(WeaponTypeEnum.Hammer, Controller.WeaponAttackState.Item.BaseDataId, true));
    }

    public override void Cast()
    {
        // Energy is spent before the spell is built, so it is gone even if the cast stops at the
        // CreateSpellArgs check.
        Entity.Energy -= GetEnergyCost();

        // The extra projectile spawns two units ahead in the facing direction and cannot hit
        // players.
        if (LocalPlayerFlags.HasFlag("tectonic_maul"))
            SpellManager.CastSpell("item:tectonic_hammer:projectile", Entity.Position + Entity.Direction.DirectionToVector3() * 2f, Entity.Direction, castingEntity: Entity, itemData: null, overrideSpellTypeArgs: null, overrideAttackSpellArgs: null, worldId: GameState.CurrentWorld.Id, canHit: ProjectileHitFlags.NoPlayerHit);

        // The flag only picks the shockwave shape; both shapes get the same stats, scaling,
        // multiplier, skill and chain.
        var spell = LocalPlayerFlags.HasFlag("sledgehammer_shockwave")
            ? SharedWeaponSpellHelper.CreateLinearShockwaveSpell(Controller.WeaponAttackState.WeaponStats, null, WeaponScalingHelper.GetAttackBonusScaleForType(Controller.WeaponAttackState.WeaponStats.Class.Type), GetDamageMultiplier(),
                Controller.WeaponAttackState.WeaponStats.Class.SkillId, GetSpellChain())
            : SharedWeaponSpellHelper.CreateShockwaveSpell(Controller.WeaponAttackState.WeaponStats, null, WeaponScalingHelper.GetAttackBonusScaleForType(Controller.WeaponAttackState.WeaponStats.Class.Type), GetDamageMultiplier(),
                Controller.WeaponAttackState.WeaponStats.Class.SkillId, GetSpellChain());

        var spellData = spell.Spell;
        if (spell.OnUseSpells != null)
        {
            // On-use spells start at the player; those targeting the caster get the player's id
            // and the rest get null.
            foreach (var s in spell.OnUseSpells)
                SpellManager.CastSpell(s.SpellId, Entity.Position, Controller.ActionDirection, Entity, null, null, null, GameState.CurrentWorld.Id, s.Target == Shared.Aura.Args.Target.Caster ? Entity.Id : null, ProjectileHitFlags.NoPlayerHit);
        }

        var castSpellArgs = SpellManager.CreateSpellArgs(spellData, Entity, Controller.WeaponAttackState.WeaponStats.Class.SkillId);
        if (castSpellArgs == null)
        {
            WarningHelper.Warning("SledgehammerSecondaryState: Failed creating CastSpellArgs");
            return;
        }

        // Placed two units ahead like the projectile, and it uses the built spell's own
        // SpellTypeArgs.
        var context = new SpellCastingContext
        {
            CastingEntity = Entity,
            Direction = GetDirection(),
            Spell = spellData,
            Position = Entity.Position + Entity.Direction.DirectionToVector3() * 2f,
            SpellTypeArgs = spell.Spell.SpellTypeArgs
        };

        SpellManager.CastPlayerWeaponSpell(GameState.ProjectileSystem, spellData, context, castSpellArgs, GameState.CurrentWorld.Id, ProjectileHitFlags.NoPlayerHit);
    }

    protected override string GetProjectileSpacVfxId() => "";

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        if (Timer <= 0)
        {
            // Priority is dash, then shield, then normal.
            if (DashIsBuffered && CheckDash(Entity))
            {
                TransitionDash.Invoke();
            }
            else if (ShieldIsBuffered && CheckShield())
            {
                TransitionShield.Invoke();
            }
            else
            {
                TransitionNormal.Invoke();
            }

            // The buffers are cleared after whichever transition ran.
            DashIsBuffered = false;
            ShieldIsBuffered = false;
            AttackIsBuffered = false;
        }
    }

    /// <summary>
    /// Extra knockback is twice the base value; base 5 adds 10.
    /// </summary>
    protected override float GetExtraKnockback() =>
        Controller.WeaponAttackState.WeaponStats.BaseKnockback * 2;
}
