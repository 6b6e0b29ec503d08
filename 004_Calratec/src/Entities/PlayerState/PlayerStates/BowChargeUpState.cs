/*
 * Runs the short draw before a bow shot. Entry needs a valid weapon and bow ammo, and OnEnter sets
 * Timer to a third of the weapon's calculated cooldown and reports the charge-up to
 * PlayerActionService and the controller. Each Update moves the player at reduced speed facing the
 * action direction and drops to the normal state if ammo runs out. When Timer expires, it goes to
 * BowShootingState if the attack key is up, or to BowHoldingState if it is still held.
 */
using Microsoft.Xna.Framework;
using Calratec.CalratecUI;
using Calratec.Entities.PlayerState;
using Calratec.Input;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Services;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using Shared.Models.Items;
using Shared.Text;
using DorleZa.Shared.Helpers;

namespace Calratec.Entities.PlayerState.PlayerStates;

public class BowChargeUpState : PlayerState
{
    private readonly PlayerTransition _transitionNormal;
    private readonly PlayerTransition _transitionBowShoot;
    private readonly PlayerTransition _transitionBowHolding;
    
    public BowChargeUpState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
    {
        _transitionNormal = new PlayerTransition(stateMachine, nameof(BowChargeUpState), nameof(NormalState));
        _transitionBowShoot = new PlayerTransition(stateMachine, nameof(BowChargeUpState), nameof(BowShootingState));
        _transitionBowHolding = new PlayerTransition(stateMachine, nameof(BowChargeUpState), nameof(BowHoldingState));
        
    }

    public override bool CheckCanEnter()
    {
        if (!Controller.WeaponAttackState.Validate())
            return false;

        if (!PlayerEquipmentHelper.LocalPlayerHasAmmoOfType(WeaponTypeEnum.Bow))
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Player_NoAmmo"));
            return false;
        }
            
        return true;
    }

    public override void OnEnter()
    {
        if (!Controller.WeaponAttackState.Validate())
        {
            _transitionNormal.Invoke();
            return;
        }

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
        // Movement factor is 0.25 plus the second value of "bow_range_and_speed", so a value of
        // 0.1 gives 0.35.
        PlayerStateHelper.UpdateMovement(Entity, Controller, 0.25f + LocalPlayerFlags.GetFlagValue2("bow_range_and_speed", 0));
        Entity.Direction = Controller.ActionDirection;

        // If we run out of ammo during the charge up, we just return to normal
        if (!PlayerEquipmentHelper.LocalPlayerHasAmmoOfType(WeaponTypeEnum.Bow))
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Player_NoAmmo"));
            _transitionNormal.Invoke();
            return;
        }

        Timer -= Entity.Fdt;

        if (Timer <= 0f)
        {
            // Releasing early skips the holding state. Both charge timers are set to the full draw
            // time, the same starting values BowHoldingState.OnEnter sets, before switching to the
            // shot.
            if (PlayerControllerKeyBinds.BindAttack.Up())
            {
                Controller.BowChargeTimer = Entity.Stats.GetCalculatedWeaponCooldownTimer(Controller.WeaponAttackState.WeaponStats.SwingTimer) / 3f;
                Controller.BowChargeStartTimer = Controller.BowChargeTimer;
                _transitionBowShoot.Invoke();
            }
            else _transitionBowHolding.Invoke();
        }
    }
}
