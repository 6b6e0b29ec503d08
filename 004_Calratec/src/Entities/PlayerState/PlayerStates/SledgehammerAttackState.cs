/*
 * Performs the released sledgehammer swing that follows the charge-up and holding states. OnEnter
 * takes the charge result from Controller.AttackIsFullyCharged and resets that flag. It then stops
 * the player, reports the half or full swing with its range to the service and the controller, and
 * starts the swing timer. The damage multiplier, the extra knockback and the range all depend on
 * whether the swing was full. Once the timer runs out, Update moves on to a buffered dash, then a
 * buffered shield, and otherwise back to NormalState.
 */
using DorleZa.Shared.Helpers;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Input;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Combat.Spells.Parameters;
using Shared.Helpers;
using Shared.Models;
using Shared.Models.Items;
using Shared.Models.Spells;
using Shared.Text;

namespace Calratec.Entities.PlayerState.PlayerStates;

public class SledgehammerAttackState : AttackState
{
    private bool _isFullAttack;

    public SledgehammerAttackState(PlayerController playerController, PlayerStateMachine stateMachine) :
        base(playerController, stateMachine)
    {
        TransitionNormal = new PlayerTransition(stateMachine, "SledgehammerAttackState", "NormalState");
        TransitionDash = new PlayerTransition(stateMachine, "SledgehammerAttackState", "DashState");
        TransitionShield = new PlayerTransition(stateMachine, "SledgehammerAttackState", "ShieldState");
    }

    protected override string GetProjectileSpacVfxId() =>
        null;

    public override void OnEnter()
    {
        // Read-then-clear, so the next swing starts as a half attack unless holding sets the flag
        // again.
        _isFullAttack = Controller.AttackIsFullyCharged;
        Controller.AttackIsFullyCharged = false;

        base.OnEnter();
        // Zeroed after base.OnEnter so the player stands still for the swing.
        Entity.System.General[Entity.Eid].Acceleration = Vector3.Zero;
        Entity.System.General[Entity.Eid].Velocity = Vector3.Zero;

        // Range is base plus extra before stat scaling; with base 10 and a flag value of 0.2,
        // GetExtraRange gives 2 and 12 is scaled.
        PlayerActionService.SendSledgehammerAttack(_isFullAttack ? SledgehammerAttackVariant.Full : SledgehammerAttackVariant.Half,
            Controller.ActionDirection, Entity.Stats.GetCalculatedWeaponAttackRange(Controller.WeaponAttackState.WeaponStats.BaseAttackRange + GetExtraRange()));

        Controller.OnSledgehammerAttack(_isFullAttack ? SledgehammerAttackVariant.Full : SledgehammerAttackVariant.Half,
            Controller.ActionDirection, Entity.Stats.GetCalculatedWeaponAttackRange(Controller.WeaponAttackState.WeaponStats.BaseAttackRange + GetExtraRange()));
        Timer = Entity.Stats.GetCalculatedWeaponCooldownTimer(Controller.WeaponAttackState.WeaponStats.SwingTimer);

        Controller.OnAttackCast(new OnAttackCastArgs(WeaponTypeEnum.Hammer, Controller.WeaponAttackState.Item.BaseDataId, false));
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        if (Timer <= 0)
        {
            // Dash is checked before shield, so it wins when both are buffered.
            if (DashIsBuffered && CheckDash(Entity))
            {
                TransitionDash.Invoke();
                return;
            }
            if (ShieldIsBuffered && CheckShield())
            {
                TransitionShield.Invoke();
                return;
            }

            TransitionNormal.Invoke();
        }
    }

    protected override DamageVfxType? GetDamageVfx()
    {
        return DamageVfxType.HammerClang;
    }

    protected override float GetDamageMultiplier()
    {
        // A full swing with flag value 0.25 gives 1.75; a half swing with flag value 0.1 gives
        // 1.1.
        return _isFullAttack ? 1.5f + LocalPlayerFlags.GetFlagValue2("sledgehammer_damage", 0) : 1f + LocalPlayerFlags.GetFlagValue1("sledgehammer_damage");
    }

    /// <summary>
    /// A full swing adds a third of base knockback; base 6 adds 1.98, and a half swing adds none.
    /// </summary>
    protected override float GetExtraKnockback() => _isFullAttack ? Controller.WeaponAttackState.WeaponStats.BaseKnockback * 0.33f : 0;

    protected override float GetExtraRange()
    {
        return Controller.WeaponAttackState.WeaponStats.BaseAttackRange * LocalPlayerFlags.GetFlagValue1("sledgehammer_movement_range");
    }
}
