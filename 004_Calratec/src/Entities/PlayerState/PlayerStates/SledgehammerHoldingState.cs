/*
 * Keeps the sledgehammer charged while the attack key is held, and upgrades the swing to a full
 * attack after a second timer. OnEnter clears the full-charge flags and sets the timer. Update
 * moves at reduced speed and sends the player to the attack state as soon as the key reports Up.
 * When the timer passes zero it marks the charge full on the controller, which the attack state
 * reads, and applies the buff aura that OnLeave removes.
 */
using DorleZa.Shared.Helpers;
using Calratec.GameModels.Managers;
using Calratec.Input;
using Microsoft.Xna.Framework;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Services;

namespace Calratec.Entities.PlayerState.PlayerStates;

public class SledgehammerHoldingState : PlayerState
{
    private readonly PlayerTransition _transitionNormal;
    private readonly PlayerTransition _transitionSledgehammerAttack;
    private bool _isFullAttack;

    public SledgehammerHoldingState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
    {
        _transitionNormal = new PlayerTransition(stateMachine, "SledgehammerHoldingState", "NormalState");
        _transitionSledgehammerAttack = new PlayerTransition(stateMachine, "SledgehammerHoldingState", "SledgehammerAttackState");
    }

    public override bool CheckCanEnter() => true;


    public override void OnEnter()
    {
        if (!Controller.WeaponAttackState.Validate())
        {
            _transitionNormal.Invoke();
            return;
        }
        // Cleared on entry so a release before the timer ends gives a half swing.
        _isFullAttack = false;
        Controller.AttackIsFullyCharged = false;
        // Twice the swing time, scaled, then shortened by the charge-speed flag; a calculated 1.0
        // with a flag value of 0.2 gives 0.8.
        Timer = Entity.Stats.GetCalculatedWeaponCooldownTimer(Controller.WeaponAttackState.WeaponStats.SwingTimer * 2) * (1 - LocalPlayerFlags.GetFlagValue1("sledgehammer_charge_speed"));
    }

    public override void OnLeave()
    {
        AuraManager.TryRemoveAuraFromEntity("aura:special:player_sledgehammer_buff", null,Entity, true);
    }

    public override void Update(GameTime gameTime)
    {
        PlayerStateHelper.UpdateMovement(Entity, Controller, 0.5f * (1 + LocalPlayerFlags.GetFlagValue2("sledgehammer_movement_range", 0)));
        Entity.Direction = Controller.ActionDirection;

        if (!Controller.WeaponAttackState.Validate())
        {
            _transitionNormal.Invoke();
            return;
        }

        // Release is checked before the timer, so letting go at any point fires immediately with
        // whatever charge was reached.
        if (PlayerControllerKeyBinds.BindAttack.Up())
        {
            _transitionSledgehammerAttack.Invoke();
            return;
        }

        // Latches once: after the charge is full the timer stops and the aura is applied only one
        // time.
        if (!_isFullAttack)
        {
            Timer -= Entity.Fdt;
            if (Timer < 0)
            {
                _isFullAttack = true;
                Controller.AttackIsFullyCharged = true;
                AuraManager.TryApplyAuraToEntity("aura:special:player_sledgehammer_buff", Entity);
            }
        }
    }
}
