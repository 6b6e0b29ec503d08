/*
 * Fires a spell tome attack and then holds the player in a recovery window until it ends. OnEnter
 * revalidates the weapon, freezes a weapon that allows no movement, and starts Timer at the
 * cooldown-adjusted swing time. It then notifies the action service and controller and calls Cast
 * with the charged flag set by the holding state, clearing that flag afterwards. Update counts
 * Timer down, easing movement back in during the first 0.3 seconds, and returns to NormalState
 * when Timer reaches zero.
 */
using System;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Aura.Args;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Helpers;
using Shared.Models.Items;

namespace Calratec.Entities.PlayerState.PlayerStates;

public class SpellTomeState : PlayerState
{
    private readonly PlayerTransition _transitionNormal;
    /// <summary>
    /// Records the starting countdown so Update can measure how far the recovery has progressed.
    /// </summary>
    private float _timerStartValue;

    public SpellTomeState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
    {
        _transitionNormal = new PlayerTransition(stateMachine, nameof(SpellTomeState), nameof(NormalState));
    }

    /// <summary>
    /// No conditions here, because the holding state has already checked and paid for the cast.
    /// </summary>
    public override bool CheckCanEnter() => true;

    public override void OnEnter()
    {
        if (!Controller.WeaponAttackState.Validate() || Controller.WeaponAttackState.WeaponStats.SpellTomeArgs == null)
        {
            _transitionNormal.Invoke();
            return;
        }

        if (Controller.WeaponAttackState.WeaponStats.MovementFactor <= 0)
        {
            Entity.System.General[Entity.Eid].Accelerate(Vector2.Zero);
            Entity.Velocity = Vector3.Zero;
            Entity.Direction = Controller.ActionDirection;
            // The direction lock is set only for weapons that allow no movement.
            Controller.LockDirection = true;
        }

        // Timer counts down from here to zero, which ends the state.
        Timer = Entity.Stats.GetCalculatedWeaponCooldownTimer(Controller.WeaponAttackState.WeaponStats.SwingTimer);
        _timerStartValue = Timer;
        
        PlayerActionService.SendUseSpelltome((int)Controller.WeaponAttackState.Button);
        Controller.OnUseSpellTome((int)Controller.WeaponAttackState.Button);

        Cast(Controller, Entity, Controller.ActionDirection, Controller.WeaponAttackState.WeaponStats, Controller.WeaponAttackState.Item, Controller.AttackIsFullyCharged);
        // The flag is cleared after the cast so a later uncharged cast can't inherit it.
        Controller.AttackIsFullyCharged = false;
    }

    /// <summary>
    /// Static, and takes everything it uses as parameters, so it needs no instance state and all
    /// its inputs come from the caller.
    /// </summary>
    public static void Cast(
        PlayerController controller,
        EntityWrapper entity,
        float actionDirection,
        WeaponStats weaponStats,
        ItemInstanceModel item,
        bool attackIsFullyCharged)
    {
        (SpellEvent, string, Target)[] extraSpellTargets = null;
        // The flag value acts as a probability. A value of 0.3 adds the extra on-hit spell on
        // roughly 30% of casts.
        if (Globals.Random.NextSingle() < LocalPlayerFlags.GetFlagValue1("tome_magic_penetration"))
        {
            extraSpellTargets = new []{ (SpellEvent.OnHit, "favour:tome_magic_penetration", Target.Enemy) };   
        }
        
        var spellTomeData = SharedWeaponSpellHelper.CreateTomeAttackSpell(weaponStats, null, weaponStats.Class.SkillId, attackIsFullyCharged, extraSpellTargets);
        var spell = spellTomeData.Spell;

        //Cast on-use spells first
        if (spellTomeData.OnUseSpells != null)
        {
            // On-use spells fire before the main spell. A Target of 0 aims one at the caster's own
            // Id, and any other value leaves the target null.
            foreach(var onUseSpell in spellTomeData.OnUseSpells)
            {
                SpellManager.CastSpell(onUseSpell.SpellId, entity.Position, actionDirection, entity, null, null, null, GameState.CurrentWorld.Id, onUseSpell.Target == 0 ? entity.Id : null);
            }
        }

        var castSpellArgs = SpellManager.CreateSpellArgs(spell, entity, weaponStats.Class.SkillId);
        // If creating the args fails, the method warns and returns. The on-use spells have already
        // fired by then, but the main spell and OnAttackCast don't run.
        if (castSpellArgs == null)
        {
            DorleZa.Shared.Helpers.WarningHelper.Warning("SpellTomeState: Failed creating SpellTomeState");
            return;
        }

        // A charged cast uses ChargedTarget, and an uncharged cast uses Target. As with on-use
        // spells, 0 means targeting the caster.
        var spellTarget = attackIsFullyCharged ? weaponStats.SpellTomeArgs.ChargedTarget : weaponStats.SpellTomeArgs.Target;
        var castingContext = new SpellCastingContext
        {
            CastingEntity = entity,
            Direction = actionDirection,
            Spell = spell,
            Position = entity.Position + new Vector3(0, 0, 10),
            SpellTypeArgs = spell.SpellTypeArgs,
            Target = spellTarget == 0 ? entity.Id : null
        };
        SpellManager.CastPlayerWeaponSpell(GameState.ProjectileSystem, spell, castingContext, castSpellArgs, GameState.CurrentWorld.Id);

        controller.OnAttackCast(new OnAttackCastArgs(WeaponTypeEnum.SpellTome, item.BaseDataId, attackIsFullyCharged));
    }

    public override void OnLeave()
    {
        Controller.SoftLockDir = false;
    }

    public override void Update(GameTime gameTime)
    {
        // The first argument places Timer between its start value and 0.3 seconds below it,
        // floored at 0, and uses that to blend MovementFactor toward 1, so movement returns over
        // the early part of the countdown.
        var motionValue = CandideMathHelper.InterpolateBetween(
            CandideMathHelper.From0To1Between(Timer, _timerStartValue, Math.Max(0f, _timerStartValue - 0.3f)),
            Controller.WeaponAttackState.WeaponStats.MovementFactor,
            1);
        // A blended factor of 0.25 or less applies no movement at all that frame, rather than a
        // slow crawl.
        if (motionValue > 0.25f) PlayerStateHelper.UpdateMovement(Entity, Controller, motionValue);

        Timer -= Entity.Fdt;
        if (Timer <= 0) _transitionNormal.Invoke();
    }
}
