/*
 * Keeps a shield raised while the alternate attack button is held. Entry needs an off-hand shield
 * and, unless chaining from another shield state, enough energy for its enter cost. On entry the
 * player faces the action direction, the shield turns on and the hold is announced. Each frame
 * movement is slowed or stopped, energy drains, and releasing the button returns to NormalState.
 * With a flag set, pressing dash hands over to ShieldDashState, which is then not charged the
 * enter cost again.
 */
using System;
using Calratec.Graphics;
using Calratec.Input;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.GameModels;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Shared.Entity.Components;
using Component = Shared.Entity.Components.Component;

namespace Calratec.Entities.PlayerState.PlayerStates;

public class ShieldState : PlayerState
{
    private readonly ShieldHandler _shieldHandler;
    private readonly PlayerTransition _transitionNormal;
    private readonly PlayerTransition _transitionShieldDash;
    /// <summary>
    /// Reset on entry only while Controller.PlayedShieldReady is false; otherwise it keeps its
    /// previous value, so a re-entry can skip the frozen start.
    /// </summary>
    private float _stopTimer;
    /// <summary>
    /// With this shield equipped, movement stays stopped for the whole state.
    /// </summary>
    private bool _eternalWatchEquipped;

    public ShieldState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
    {
        _transitionNormal = new PlayerTransition(stateMachine, nameof(ShieldState), nameof(NormalState));
        _transitionShieldDash = new PlayerTransition(stateMachine, nameof(ShieldState), nameof(ShieldDashState));
        _shieldHandler = new ShieldHandler(playerController, _transitionNormal.Invoke);
    }

    public override bool CheckCanEnter()
    {
        var shieldStats = PlayerEquipmentHelper.GetOffHandWeapon()?.Data.Equippable?.ShieldStats;
        if (shieldStats == null)
        {
            return false;
        }

        return _shieldHandler.CanTurnOn(shieldStats);
    }

    public override void OnEnter()
    {
        var offhandWeapon = PlayerEquipmentHelper.GetOffHandWeapon();
        var shieldStats = offhandWeapon?.Data.Equippable?.ShieldStats;
        if (shieldStats == null)
        {
            _transitionNormal.Invoke();
            return;
        }

        // Facing is set before TurnOn, so blocks from the first frame on use the aimed direction.
        Entity.Direction = Controller.ActionDirection;
        _shieldHandler.TurnOn(shieldStats);
        PlayerActionService.SendHoldingShield();
        Controller.OnHoldingShield();

        if (!Controller.PlayedShieldReady)
        {
            _stopTimer = 0;

            // Stop momentum
            Entity.System.General[Entity.Eid].Acceleration = Vector3.Zero;
            Entity.System.General[Entity.Eid].Velocity = Vector3.Zero;
        }
        
        // offhandWeapon is non-null here, because shieldStats was non-null.
        _eternalWatchEquipped = offhandWeapon!.Data.Id == "weapon:vigiles_manium:shield";
    }

    public override void OnLeave()
    {
    }


    public override void Update(GameTime gameTime)
    {
        _stopTimer += Entity.Fdt;
        // Once 0.1 of frozen time has passed, movement resumes with a factor of 0.45; before that,
        // or with the special shield, it is stopped.
        if (_stopTimer >= .1f && !_eternalWatchEquipped)
        {
            PlayerStateHelper.UpdateMovement(Entity, Controller, .45f);
        }
        else
        {
            PlayerStateHelper.StopMovement(Entity, Controller);
        }

        Entity.Direction = Controller.ActionDirection;

        // Releasing the button leaves before this frame's handler update and energy drain.
        if (PlayerControllerKeyBinds.BindAltAttack.Up())
        {
            _transitionNormal.Invoke();
            return;
        }

        _shieldHandler.Update(Entity.Fdt);

        if (Entity.Mask.HasFlags(Component.Player))
        {
            // Drain is half the EnergyRegeneration stat per unit of Fdt, times the flag value,
            // which defaults to 1; e.g. regeneration 10 with flag 0.5 drains 2.5 per unit.
            Entity.Energy -= Entity.Stats.Get("EnergyRegeneration") * Entity.Fdt * .5f * LocalPlayerFlags.GetFlagValue1("shield_energy_reg", 1);
            Entity.Energy = Math.Max(Entity.Energy, 0);
        }


        // Pressing dash switches to ShieldDashState, except while the LeftWindows key is held
        // down.
        if (LocalPlayerFlags.HasFlag("shield_double_tap") && PlayerControllerKeyBinds.BindDash.Pressed() && !InputManager.Down(Microsoft.Xna.Framework.Input.Keys.LeftWindows))
        {
            _transitionShieldDash.Invoke();
        }
    }

    public override void OnDamaged(Shared.Combat.DamageResult damageResult)
    {
        _shieldHandler.OnDamaged(damageResult);
    }
}
