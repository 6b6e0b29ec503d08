/*
 * Drives a three-step sword combo, or a whirlwind combo when the sword_whirlwind flag is set, on
 * top of the shared AttackState logic. Each entry stops the player, and adds a forward lunge if
 * movement input points along the attack Direction. It then announces the swing variant for the
 * current AttackStanceState. When Timer runs out, Update advances the stance, resets it at the end
 * of the combo with a weapon cooldown, and runs buffered transitions. The protected overrides
 * scale damage, knockback, arc and range by stance so the finisher hits differently.
 */
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Models.Items;

namespace Calratec.Entities.PlayerState.PlayerStates;

public class SwordAttackState : AttackState
{
    public SwordAttackState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController, stateMachine)
    {
        TransitionNormal = new PlayerTransition(stateMachine, nameof(SwordAttackState), nameof(NormalState));
        TransitionDash = new PlayerTransition(stateMachine, nameof(SwordAttackState), nameof(DashState));
        TransitionShield = new PlayerTransition(stateMachine, nameof(SwordAttackState), nameof(ShieldState));
    }

    public override void OnEnter()
    {
        base.OnEnter();

        Entity.System.General[Entity.Eid].Acceleration = Vector3.Zero;
        Entity.System.General[Entity.Eid].Velocity = Vector3.Zero;

        // A positive dot product means the input has some component along the attack direction.
        // Only then does the swing lunge: 800 for finisher stances (2 or more) and 300 otherwise.
        if (Vector2.Dot(Controller.GetInputMovementDelta(), Direction) > 0)
        {
            if (AttackStanceState >= 2) Entity.System.General[Entity.Eid].Velocity = (Direction * 800).ToVector3Xy();
            else Entity.System.General[Entity.Eid].Velocity = (Direction * 300).ToVector3Xy();
        }

        switch (AttackStanceState)
        {
            // Any stance outside 1 to 3, including 0, plays the first swing.
            default:
                PlayerActionService.SendAttack(SwordAttackVariant.First, Controller.ActionDirection);
                Controller.OnSwordAttack(SwordAttackVariant.First, Controller.ActionDirection);
                break;
            case 1:
                PlayerActionService.SendAttack(SwordAttackVariant.Second, Controller.ActionDirection);
                Controller.OnSwordAttack(SwordAttackVariant.Second, Controller.ActionDirection);
                break;
            case 2:
                PlayerActionService.SendAttack(SwordAttackVariant.Third, Controller.ActionDirection);
                Controller.OnSwordAttack(SwordAttackVariant.Third, Controller.ActionDirection);
                break;
            case 3:
                PlayerActionService.SendAttack(SwordAttackVariant.ThirdWhirlwind, Controller.ActionDirection);
                Controller.OnSwordAttack(SwordAttackVariant.ThirdWhirlwind, Controller.ActionDirection);
                break;
        }

        Controller.OnAttackCast(new OnAttackCastArgs(WeaponTypeEnum.Sword, Controller.WeaponAttackState.Item.BaseDataId));

        // The flag's second value cuts the swing time by a fraction. For example, a value of 0.2
        // turns a Timer of 0.5 into 0.4.
        if (LocalPlayerFlags.HasFlag("sword_downtime_and_range")) Timer *= (1 - LocalPlayerFlags.GetFlagValue2("sword_downtime_and_range", 0));
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);

        if (Timer <= 0)
        {
            if (!Controller.WeaponAttackState.Validate())
            {
                TransitionNormal.Invoke();
                return;
            }

            // Without sword_whirlwind the stance runs 0, 1, 2, then wraps to 0. With it, 2 is
            // replaced by 3, so the run is 0, 1, 3, and the next step (4) wraps to 0.
            AttackStanceState++;
            if (AttackStanceState == 2 && LocalPlayerFlags.HasFlag("sword_whirlwind")) AttackStanceState = 3;
            var maxAttackStanceState = LocalPlayerFlags.HasFlag("sword_whirlwind") ? 3 : 2;
            if (AttackStanceState > maxAttackStanceState)
            {
                AttackStanceState = 0;
                // Only a wrapped combo pays the full weapon cooldown, falling back to a 0.5 swing
                // timer when WeaponStats is null.
                Controller.AttackCooldown = Entity.Stats.GetCalculatedWeaponCooldownTimer(Controller.WeaponAttackState.Equippable.WeaponStats?.SwingTimer ?? 0.5f);
            }
            else
            {
                // Mid-combo, this 0.5 second window is set on the controller instead of a
                // cooldown.
                Controller.AttackNewStateTimer = 0.5f;
            }

            DoBufferedTransitions();
        }
    }

    protected override DamageVfxType? GetDamageVfx() => DamageVfxType.meleeAttackBasic;

    protected override float GetDamageMultiplier()
    {
        if (AttackStanceState < 2) return 1f;
        // Stances 2 and 3 count as finishers and deal 25% more damage.
        return 1.25f; //bigger swing-damage
    }

    protected override float GetExtraKnockback()
    {
        if (AttackStanceState < 2) return 0f;
        // Finishers add 75% of the weapon's base knockback. For example, a BaseKnockback of 100
        // adds 75.
        return Controller.WeaponAttackState.WeaponStats.BaseKnockback * 0.75f;
    }

    protected override string GetProjectileSpacVfxId() => null;

    protected override float GetExtraAngularWidth()
    {
        if (LocalPlayerFlags.HasFlag("sword_whirlwind"))
        {
            // With the whirlwind flag, stance 3 gets a large positive extra width, widening the
            // swing arc.
            if (AttackStanceState == 3) return 3.7699115f;
        }
        if (AttackStanceState != 2) return 0;
        return -1.2566371f; //thinner arc for finisher attackstate
    }

    protected override float GetExtraRange()
    {
        // For example, with BaseAttackRange 100 at stance 2 and a range flag value of 0.1, this
        // gives 15 + 10 = 25. With whirlwind, stance 0 would give 10 × 1.1 = 11.
        var extraRange = AttackStanceState == 2 ? Controller.WeaponAttackState.WeaponStats.BaseAttackRange * 0.15f : 0;
        extraRange += Controller.WeaponAttackState.WeaponStats.BaseAttackRange * LocalPlayerFlags.GetFlagValue1("sword_downtime_and_range");
        if (LocalPlayerFlags.HasFlag("sword_whirlwind"))
        {
            // The whirlwind multiplier scales the whole bonus, including the flag part, not the
            // base range.
            extraRange *= 1.1f;
        }
        return extraRange;
    }
}
