/*
 * Runs the wind-up of the sledgehammer before it can be swung or held. OnEnter checks the weapon,
 * starts the timer at the weapon's swing cooldown, locks direction and reports the charge-up.
 * Update moves the player at reduced speed and counts the timer down. When the timer expires, it
 * goes to the attack if the attack key reports Up and to holding otherwise. An invalid weapon
 * sends it to NormalState.
 */
using Calratec.GameModels.Managers;
using Calratec.Input;
using Calratec.GameModels.Services;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Calratec.GameModels.Helpers;

namespace Calratec.Entities.PlayerState.PlayerStates;

public class SledgehammerChargeUpState : PlayerState
{
    private readonly PlayerTransition _transitionNormal;
    private readonly PlayerTransition _transitionSledgehammerAttack;
    private readonly PlayerTransition _transitionSledgehammerHolding;

    public SledgehammerChargeUpState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
    {
        _transitionNormal = new PlayerTransition(stateMachine, "SledgehammerChargeUpState", "NormalState");
        _transitionSledgehammerAttack = new PlayerTransition(stateMachine, "SledgehammerChargeUpState", "SledgehammerAttackState");
        _transitionSledgehammerHolding = new PlayerTransition(stateMachine, "SledgehammerChargeUpState", "SledgehammerHoldingState");
    }

    public override bool CheckCanEnter() => true;

    public override void OnEnter()
    {
        // On an invalid weapon no timer is set, and Update's own check then sends the player to
        // NormalState.
        if (!Controller.WeaponAttackState.Validate())
        {
            return;
        }
        Timer = Entity.Stats.GetCalculatedWeaponCooldownTimer(Controller.WeaponAttackState.WeaponStats.SwingTimer);

        Controller.LockDirection = true;
        var intDirection = Entity.Direction.DirectionToIntDirection();
        PlayerActionService.SendSledgehammerChargeUp(intDirection);
        Controller.OnSledgehammerChargeUp(intDirection);
    }

    public override void OnLeave()
    {
        // Strips the sledgehammer buff aura whenever the state is left.
        AuraManager.TryRemoveAuraFromEntity("aura:special:player_sledgehammer_buff", null, Entity, true);
    }

    public override void Update(GameTime gameTime)
    {
        // Speed factor is 0.5 × (1 + flag); a flag value of 0.4 gives 0.7.
        PlayerStateHelper.UpdateMovement(Entity, Controller, 0.5f * (1 + LocalPlayerFlags.GetFlagValue2("sledgehammer_movement_range", 0)));
        Entity.Direction = Controller.ActionDirection;

        if (!Controller.WeaponAttackState.Validate())
        {
            _transitionNormal.Invoke();
            return;
        }

        // Fdt is subtracted once per frame.
        Timer -= Entity.Fdt;
        if (Timer <= 0)
        {
            // The key is only checked after the timer ends; releasing then fires a half swing,
            // otherwise holding takes over.
            if (PlayerControllerKeyBinds.BindAttack.Up())
            {
                _transitionSledgehammerAttack.Invoke();
                return;
            }

            _transitionSledgehammerHolding.Invoke();
        }
    }
}
