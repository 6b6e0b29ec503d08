using Microsoft.Xna.Framework;
using Calratec.Input;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Services;
using DorleZa.Shared.Helpers;

namespace Calratec.Entities.PlayerState.PlayerStates;

/// <summary>
/// The javelin held ready, as NormalState's transition names it for a javelin thrower: the other
/// players are told of the charge, and the throw (JavelinThrowState, which checks the javelins and
/// the energy) comes once the attack's button is let go.
/// </summary>
public class JavelinChargeUpState : PlayerState
{
    private readonly PlayerStateMachine _stateMachine;
    private readonly PlayerTransition _transitionNormal;
    private readonly PlayerTransition _transitionJavelinThrow;

    public JavelinChargeUpState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
    {
        _stateMachine = stateMachine;
        _transitionNormal = new PlayerTransition(stateMachine, nameof(JavelinChargeUpState), nameof(NormalState));
        _transitionJavelinThrow = new PlayerTransition(stateMachine, nameof(JavelinChargeUpState), nameof(JavelinThrowState));
    }

    public override bool CheckCanEnter() => Controller.WeaponAttackState.Validate();

    public override void OnEnter()
    {
        PlayerActionService.SendJavelinChargeUp(Entity.Direction.DirectionToIntDirection());
    }

    public override void OnLeave()
    {
    }

    public override void Update(GameTime gameTime)
    {
        // Movement is slowed to 0.25 while the javelin is held ready, as in the bow's charge, plus
        // the javelin's flag bonus.
        PlayerStateHelper.UpdateMovement(Entity, Controller, 0.25f + LocalPlayerFlags.GetFlagValue2("javelin_range_and_speed", 0));
        Entity.Direction = Controller.ActionDirection;
        var button = Controller.WeaponAttackState.Button == AttackButton.MainHandLeftClick ? PlayerControllerKeyBinds.BindAttack : PlayerControllerKeyBinds.BindAltAttack;
        if (!button.Up())
            return;

        // A throw refused (no javelins or energy) leaves the charge for the normal state.
        _transitionJavelinThrow.Invoke();
        if (_stateMachine.CurrentState == this)
            _transitionNormal.Invoke();
    }
}
