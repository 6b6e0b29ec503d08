/*
 * Holds a drawn bow until the player releases it, cancels, or switches to the secondary shot.
 * OnEnter starts Controller.BowChargeTimer at a third of the weapon cooldown. Update counts it
 * down and, once it drops below 0, marks the shot fully charged, plays an effect and sound, and
 * keeps Controller.AttackIsFullyCharged true only for a short perfect window. Releasing attack
 * moves to BowShootingState, interact, grab or cancel return to normal, and alt attack moves to
 * BowSecondaryState; the last two also set Controller.AttackHeldLock.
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

public class BowHoldingState : PlayerState
{
    /// <summary>
    /// Base length of the perfect-release window, scaled in Update by 1 plus the first value of
    /// "bow_perfect_shot", so a value of 1 gives 0.3.
    /// </summary>
    private const float PerfectTimeWindow = 0.15f;
    private readonly PlayerTransition _transitionNormal;
    private readonly PlayerTransition _transitionBowAttack;
    private readonly PlayerTransition _transitionBowSecondary;

    /// <summary>
    /// Set once the charge completes, so the window start and the effects happen only once per
    /// entry; OnEnter resets it.
    /// </summary>
    private bool _wasFullyCharged;
    /// <summary>
    /// Not reset on entry; it is only acted on once _wasFullyCharged is true, and by then it has
    /// been set.
    /// </summary>
    private float _perfectTimer;

    public BowHoldingState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
    {
        _transitionNormal = new PlayerTransition(stateMachine, nameof(BowHoldingState), nameof(NormalState));
        _transitionBowAttack = new PlayerTransition(stateMachine, nameof(BowHoldingState), nameof(BowShootingState));
        _transitionBowSecondary = new PlayerTransition(stateMachine, nameof(BowHoldingState), nameof(BowSecondaryState));
    }

    /// <summary>
    /// Always allows entry; the weapon check happens in OnEnter instead.
    /// </summary>
    public override bool CheckCanEnter()
    {
        return true;
    }

    public override void OnEnter()
    {
        if (!Controller.WeaponAttackState.Validate())
        {
            _transitionNormal.Invoke();
            return;
        }

        _wasFullyCharged = false;
        Controller.AttackIsFullyCharged = false;
        Controller.BowChargeTimer = Entity.Stats.GetCalculatedWeaponCooldownTimer(Controller.WeaponAttackState.WeaponStats.SwingTimer) / 3f;
        Controller.BowChargeStartTimer = Controller.BowChargeTimer;
    }

    public override void OnLeave()
    {

    }

    public override void Update(GameTime gameTime)
    {
        PlayerStateHelper.UpdateMovement(Entity, Controller, 0.25f + LocalPlayerFlags.GetFlagValue2("bow_range_and_speed", 0));
        Entity.Direction = Controller.ActionDirection;

        // If we run out of ammo or weapon, we just return to normal
        if (!PlayerEquipmentHelper.LocalPlayerHasAmmoOfType(WeaponTypeEnum.Bow) || !Controller.WeaponAttackState.IsValid)
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Player_NoAmmo"));
            _transitionNormal.Invoke();
            return;
        }

        // Counts down every frame, but it only clears the fully charged flag after a full charge,
        // which ends the perfect window.
        _perfectTimer -= Entity.Fdt;
        if (_wasFullyCharged && _perfectTimer <= 0f)
        {
            Controller.AttackIsFullyCharged = false;
        }

        if (!_wasFullyCharged)
        {
            Controller.BowChargeTimer -= Entity.Fdt;
            // Strictly below 0, so a timer landing exactly on 0 waits one more frame.
            if (Controller.BowChargeTimer < 0f)
            {
                _perfectTimer = PerfectTimeWindow * (1 + LocalPlayerFlags.GetFlagValue1("bow_perfect_shot"));
                _wasFullyCharged = true;
                Controller.AttackIsFullyCharged = true;

                VfxPlayer.PlayAnimation(VfxSpritesAnimationDataBase.GetVfxSpritesAnimation("buffed"), Entity);
                SoundPlayer.PlayEventOneShot("event:/items/bow/bow_full_charge");
            }
        }

        if (PlayerControllerKeyBinds.BindAttack.Up())
        {
            _transitionBowAttack.Invoke();
        }
        // Via other actions
        else if (PlayerControllerKeyBinds.BindInteract.Pressed() || PlayerControllerKeyBinds.BindGrab.Pressed() || Keybinds.CancelAction.Pressed())
        {
            Controller.AttackHeldLock = true;
            _transitionNormal.Invoke();
        }
        else if (PlayerControllerKeyBinds.BindAltAttack.Down())
        {
            Controller.AttackHeldLock = true;
            _transitionBowSecondary.Invoke();
        }
    }
}
