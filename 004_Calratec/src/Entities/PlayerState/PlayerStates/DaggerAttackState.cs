/*
 * Runs one dagger stab per entry and chains further stabs while an attack stays buffered. OnEnter
 * captures the direction, works out range and swing time from weapon stats and the
 * dagger_range_and_speed flag, and reports the attack. Update waits for Timer to run out, casts,
 * then waits a recovery period before choosing the next state. A buffered attack re-enters OnEnter
 * directly with _skipCounterReset set, so _attackCounter keeps counting across the chain. With the
 * dagger_projectile flag, every Nth stab also throws a dagger projectile.
 */
using System;
using DorleZa.Shared.Helpers;
using Calratec.GameModels.Helpers;
using Calratec.GameModels;
using Shared.Combat;
using Microsoft.Xna.Framework;
using Shared.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;

namespace Calratec.Entities.PlayerState.PlayerStates;

public class DaggerAttackState : AttackState
{
    /// <summary>
    /// Swing time from OnEnter, reused as the recovery wait after the cast and, times 1.5, as the
    /// controller's attack cooldown.
    /// </summary>
    private float _attackTimer;

    private float _dir;

    /// <summary>
    /// Counts stabs in the current chain; Cast uses it to decide when a dagger projectile is added.
    /// </summary>
    private int _attackCounter;

    /// <summary>
    /// Set only just before Update re-enters OnEnter for a chained stab, and cleared again inside
    /// OnEnter.
    /// </summary>
    private bool _skipCounterReset;

    /// <summary>
    /// False while the stab winds up, true during the recovery after the cast.
    /// </summary>
    private bool _attackDone;

    public DaggerAttackState(PlayerController playerController, PlayerStateMachine stateMachine) : base(
        playerController, stateMachine)
    {
        TransitionNormal = new(stateMachine, nameof(DaggerAttackState), nameof(NormalState));
        TransitionDash = new(stateMachine, nameof(DaggerAttackState), nameof(DashState));
        TransitionShield = new(stateMachine, nameof(DaggerAttackState), nameof(ShieldState));
    }

    public override void OnEnter()
    {
        // A fresh entry restarts the count, while a chained entry keeps it.
        if (!_skipCounterReset)
            _attackCounter = 0;
        _skipCounterReset = false;
        _dir = Controller.ActionDirection;
        base.OnEnter();
        _attackDone = false;
        // Extra range is BaseAttackRange times flag value 1; for a base of 30 and a value of 0.2,
        // 36 is passed to GetCalculatedWeaponAttackRange.
        var range = Entity.Stats.GetCalculatedWeaponAttackRange(Controller.WeaponAttackState.WeaponStats.BaseAttackRange + GetExtraRange());
        // Flag value 2 shortens the swing: SwingTimer 0.4 with a value of 0.25 gives 0.4 / 1.25 =
        // 0.32 before the stat calculation.
        _attackTimer = Entity.Stats.GetCalculatedWeaponCooldownTimer(Controller.WeaponAttackState.WeaponStats.SwingTimer /
                       (1 + LocalPlayerFlags.GetFlagValue2("dagger_range_and_speed", 0)));
        PlayerActionService.SendDaggerAttack(_dir, range, _attackTimer);
        Controller.OnDaggerAttack(_dir, range, _attackTimer);
        Controller.OnAttackCast(new(Shared.Models.Items.WeaponTypeEnum.Dagger, Controller.WeaponAttackState.Item.BaseDataId, false, false));
    }

    public override void OnLeave()
    {
        Controller.LockDirection = true;
        base.OnLeave();
    }

    protected override float GetExtraRange()
    {
        return (Controller.WeaponAttackState.WeaponStats.BaseAttackRange * LocalPlayerFlags.GetFlagValue1("dagger_range_and_speed", 0));
    }

    protected override string GetProjectileSpacVfxId()
    {
        return "";
    }
    /// <summary>
    /// The attack uses the direction captured on entry, even if ActionDirection changes later.
    /// </summary>
    protected override float? GetDirection() => _dir;

    protected override DamageVfxType? GetDamageVfx()
    {
        return DamageVfxType.BackStab;
    }

    protected override float GetArmorPiercing()
    {
        return 0.55f;
    }

    public override void Cast()
    {
        // The counter is raised before the melee cast, so the current stab is included in the
        // modulo test below.
        _attackCounter++;

        base.Cast();

        // With the flag's second value as N, defaulting to 4, the projectile goes out on stabs 4,
        // 8, 12 and so on of one chain.
        if (LocalPlayerFlags.HasFlag("dagger_projectile") && _attackCounter % LocalPlayerFlags.GetFlagValue2("dagger_projectile", 4) == 0)
        {
            var spawnDaggerThrow = SharedWeaponSpellHelper.CreateDaggerThrowSpell(Controller.WeaponAttackState.WeaponStats, null, WeaponScalingHelper.GetAttackBonusScaleForType(Controller.WeaponAttackState.WeaponStats.Class.Type), LocalPlayerFlags.GetFlagValue1("dagger_projectile"), Controller.WeaponAttackState.WeaponStats.Class.SkillId);
            var spawnDaggerThrowSpell = spawnDaggerThrow.Spell;
            spawnDaggerThrowSpell.AttackSpellArgs.DamageVfx = GetDamageVfx();
            spawnDaggerThrowSpell.AttackSpellArgs.DamageVfxModifier = GetDamageVfxModifier();
            // The thrown dagger copies the melee stab's vfx and armor piercing but has no
            // knockback.
            spawnDaggerThrowSpell.AttackSpellArgs.BaseKnockback = 0;
            spawnDaggerThrowSpell.AttackSpellArgs.ArmorPiercing = GetArmorPiercing();
            spawnDaggerThrowSpell.ProjectileSpacVfxId = GetProjectileSpacVfxId();


            var args = SpellManager.CreateSpellArgs(spawnDaggerThrowSpell, Entity, Controller.WeaponAttackState.WeaponStats.Class.SkillId);
            if (args == null)
            {
                WarningHelper.Warning("DaggerAttackState: Failed creating CastSpellArgs for dagger projectile");
                return;
            }


            // The thrown dagger aims along the current ActionDirection rather than _dir, and
            // starts 10.1 units above the entity on z.
            var context = new Shared.Combat.Spells.Casting.SpellCastingContext()
            {
                CastingEntity = Entity,
                Direction = Controller.ActionDirection,
                Spell = spawnDaggerThrowSpell,
                Position = Entity.Position + new Vector3(0, 0, 10.1f),
                SpellTypeArgs = spawnDaggerThrowSpell.SpellTypeArgs,
            };

            SpellManager.CastPlayerWeaponSpell(GameState.ProjectileSystem, spawnDaggerThrowSpell, context, args, GameState.CurrentWorld.Id, canHit: Shared.Models.Spells.ProjectileHitFlags.AcceptsOwnerOverride);
        }
    }

    public override void Update(GameTime gameTime)
    {
        // Movement runs at half strength during both windup and recovery.
        PlayerStateHelper.UpdateMovement(Entity, Controller, 0.5f);

        Controller.UpdateSafeResetPoints();

        base.Update(gameTime);

        if (!_attackDone)
        {
            // Windup ends when Timer reaches zero; the stab is cast and Timer restarts with the
            // swing time as recovery.
            if (Timer <= 0)
            {
                Cast();
                _attackDone = true;

                // Example: a swing time of 0.32 sets a 0.48 attack cooldown and 0.32 of recovery,
                // so a chained stab can start only after the cooldown has outlasted the recovery.
                Controller.AttackCooldown = _attackTimer * 1.5f;
                Timer = _attackTimer;
                // Attack input from the windup is discarded, so only presses during recovery chain
                // a new stab.
                AttackIsBuffered = false;
            }
            return;
        }

        if (Timer <= 0)
        {
            if (Controller.AttackCooldown <= 0)
            {
                if (AttackIsBuffered)
                {
                    if (Controller.WeaponAttackState.Validate())
                    {
                        // Re-entering through OnEnter instead of a transition keeps the state and
                        // its counter.
                        _skipCounterReset = true;
                        OnEnter();
                        return;
                    }
                    // A failed weapon validation drops the buffered attack so the state can leave
                    // below.
                    AttackIsBuffered = false;
                }
            }

            // Dash takes priority over shield and shield over returning to normal.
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
                // While an attack is still buffered during cooldown, the state stays and checks
                // again next frame.
                if (!AttackIsBuffered)
                    TransitionNormal.Invoke();
            }
        }
    }

    protected override float GetExtraAngularWidth()
    {
        return -2.0132742f;
    }

    protected override float GetAttackDistanceOffset()
    {
        return -24;
    }
}
