/*
 * Runs the draw before the three-arrow cone shot. Entry needs a valid weapon, enough energy for
 * the special cost and at least 3 bow ammo. OnEnter spends the energy at once, sets Timer to a
 * third of the weapon cooldown and reports the charge-up. Update then moves the player at a fixed
 * 0.25 speed factor and switches to BowSecondaryState when Timer runs out. Losing ammo or the
 * weapon midway returns to normal, and the energy already spent is not given back.
 */
using Microsoft.Xna.Framework;
using Calratec.CalratecUI;
using Calratec.Entities.PlayerState;
using Calratec.Graphics;
using Calratec.Input;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Services;
using Calratec.Sound;
using Shared.Models.Items;
using Shared.Text;
using DorleZa.Shared.Helpers;

namespace Calratec.Entities.PlayerState.PlayerStates;

public class BowSecondaryChargeUpState : PlayerState
{
    private readonly PlayerTransition _transitionNormal;
    private readonly PlayerTransition _transitionBowSecondary;

    public BowSecondaryChargeUpState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
    {
        _transitionNormal = new PlayerTransition(stateMachine, nameof(BowSecondaryChargeUpState), nameof(NormalState));
        _transitionBowSecondary = new PlayerTransition(stateMachine, nameof(BowSecondaryChargeUpState), nameof(BowSecondaryState));
    }

    public override bool CheckCanEnter()
    {
        if (!Controller.WeaponAttackState.Validate())
            return false;

        var energyCost = GetEnergyCost();
        if (Entity.Energy < energyCost)
        {
            FloatingTextSystem.AddNewMissingEnergyText(energyCost, Entity);
            return false;
        }

        if (!PlayerEquipmentHelper.LocalPlayerHasAmmoOfType(WeaponTypeEnum.Bow, 3))
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Player_NoAmmo"));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Uses the weapon's SpecialEnergyCost plus the "WeaponEnergyCost" stat. CheckCanEnter and
    /// OnEnter both call it, so the amount checked and the amount spent match.
    /// </summary>
    protected new float GetEnergyCost()
    {
        return Controller.WeaponAttackState.WeaponStats.SpecialEnergyCost + Entity.Stats.Get("WeaponEnergyCost");
    }

    public override void OnEnter()
    {
        if (!Controller.WeaponAttackState.Validate())
        {
            _transitionNormal.Invoke();
            return;
        }

        var energyCost = GetEnergyCost();

        // Paid on entry rather than on the shot, so cancelling the charge still costs the energy.
        Entity.Energy -= energyCost;

        Timer = Entity.Stats.GetCalculatedWeaponCooldownTimer(Controller.WeaponAttackState.WeaponStats.SwingTimer) / 3f;

        var dir = Entity.Direction.DirectionToIntDirection();
        PlayerActionService.SendBowChargeUp(dir);
        Controller.OnBowChargeUp(dir);
    }

    public override void OnLeave()
    {

    }

    public override void Update(GameTime gameTime)
    {
        PlayerStateHelper.UpdateMovement(Entity, Controller, 0.25f);
        Entity.Direction = Controller.ActionDirection;

        // If we run out of ammo or weapon, we just return to normal
        if (!PlayerEquipmentHelper.LocalPlayerHasAmmoOfType(WeaponTypeEnum.Bow, 3) || !Controller.WeaponAttackState.IsValid)
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Player_NoAmmo"));
            _transitionNormal.Invoke();
            return;
        }

        Timer -= Entity.Fdt;

        if (Timer <= 0f)
        {
            _transitionBowSecondary.Invoke();
        }
    }
}
