/*
 * Player state for a timed action held in the controller's CoolerActionInProgress. On entry it
 * freezes acceleration and direction; it then feeds frame time to the action and turns hits and
 * misses into progress. It returns to NormalState when the action finishes, is cancelled, fails
 * its action check, or the player takes damage. Manually cancellable actions also end on new
 * movement input or an attack press with a main-hand weapon, while a controller alt-attack release
 * goes to ShootingState instead. Exits from this state's own code report a stop status to the
 * action service and the controller, and OnLeave always clears the action.
 */
using Calratec;
using Calratec.Entities.PlayerState.PlayerStates;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Services;
using Calratec.Input;
using Microsoft.Xna.Framework;
using Shared;
using Shared.ActionInProgress;
using Shared.Combat;

namespace Calratec.Entities.PlayerState.PlayerStates;

internal class ActionInProgressState(PlayerController playerController, PlayerStateMachine stateMachine)
    : PlayerState(playerController) {
    /// <summary>
    /// The crossbow transition expects ActionInProgressState as current, so it must run before leaving
    /// this state.
    /// </summary>
    private readonly PlayerTransition _transitionNormal = new PlayerTransition(stateMachine, "ActionInProgressState", "NormalState");
    private readonly PlayerTransition _transitionShootCrossbow = new PlayerTransition(stateMachine, "ActionInProgressState", "ShootingState");
    private readonly PlayerTransition _transitionAttack = new PlayerTransition(stateMachine, "ActionInProgressState", "SwordAttackState");
    /// <summary>
    /// Movement input present on entry; input equal to it does not cancel, so keys held from before
    /// the action do not end it at once.
    /// </summary>
    private Vector2 _prevMoveDelta = Vector2.Zero;

    /// <summary>
    /// Calls OnActionLeft once: OnLeave runs this again after StopDefault, but the action is null
    /// by then and the null-conditional call skips it.
    /// </summary>
    private void SetActionToNull() {
        AbstractActionInProgress aip = Controller.CoolerActionInProgress;
       
        aip?.OnActionLeft();

        Controller.CoolerActionInProgress = null;
    }

    public override bool CheckCanEnter() {
        // Entry without an action is refused and sent on to NormalState instead.
        if (Controller.CoolerActionInProgress == null) {
            _transitionNormal.Invoke();
            return false;
        }

        return true;
    }

    public override void OnEnter() {
        AbstractActionInProgress aip = Controller.CoolerActionInProgress;
        _prevMoveDelta = Controller.GetInputMovementDelta();
        // Acceleration is zeroed and direction locked for the whole action; OnLeave unlocks it.
        Entity.Acceleration = Vector3.Zero;
        Controller.LockDirection = true;

        PlayerActionService.SendActionInProgressStart(aip.Type);
        Controller.OnActionInProgressStart(aip.Type);
    }

    public override void OnLeave() {
        SetActionToNull();
        
        Controller.LockDirection = false;
    }

    public override void OnDamaged(DamageResult damageResult) {
        // Healing never interrupts; only positive damage does.
        if (damageResult.DamageInfo.DamageSourceType == DamageSourceType.HEAL) {
            return;
        }

        if (damageResult.TotalDamageTaken > 0) {
            PlayerActionService.SendActionInProgressStop(ActionInProgressStopStatus.Damaged);
            Controller.OnActionInProgressStop(ActionInProgressStopStatus.Damaged);
            _transitionNormal.Invoke();
        }
    }

    public void StopDefault() {
        SetActionToNull();
        PlayerActionService.SendActionInProgressStop(ActionInProgressStopStatus.Default);
        Controller.OnActionInProgressStop(ActionInProgressStopStatus.Default);
        // StopDefault clears and reports even when this state is not current, but only transitions
        // when it is.
        if (Controller.StateMachine.CurrentState == this) {
            _transitionNormal.Invoke();
        }
    }

    private void PerformProgress(bool isHit) {
        AbstractActionInProgress aip = Controller.CoolerActionInProgress;
        ActionInProgressAnimation type = aip.Type;
        // A missed punch or chop is shown and counted as SWEAT, so a miss adds 5 progress instead
        // of the swing's own amount.
        if (type is ActionInProgressAnimation.PUNCH or ActionInProgressAnimation.CHOP && !isHit) {
            type = ActionInProgressAnimation.SWEAT;
        }

        PlayerActionService.SendActionInProgressPerform(type);
        Controller.OnActionInProgressPerform(type);
        // Per perform, a hit punch adds 15, a hit chop adds 1, and ENGINE, SLASH_AND_HIT and SWEAT
        // add 5; any other animation type adds nothing.
        switch (type) {
            case ActionInProgressAnimation.PUNCH: {
                aip.DoProgress(15);
                break;
            }
            case ActionInProgressAnimation.CHOP: {
                aip.DoProgress(1);
                break;
            }
            case ActionInProgressAnimation.ENGINE:
            case ActionInProgressAnimation.SLASH_AND_HIT:
            case ActionInProgressAnimation.SWEAT: 
            {
                aip.DoProgress(5);
                break;
            }
        }
    }


    public override void Update(GameTime gameTime) {
        AbstractActionInProgress aip = Controller.CoolerActionInProgress;
        if (aip == null) {
            StopDefault();
            return;
        }

        // Checks run in order: missing action, failed action check, then cancel key, each ending
        // the action through StopDefault. Only the cancel key sets JustCancelledAction.
        if (!aip.Controller.VerifyCanPerformAction()) {
            StopDefault();
            return;
        }

        if (Keybinds.CancelAction.Pressed()) {
            Controller.JustCancelledAction = true;
            StopDefault();
            return;
        }

        aip.Update(Entity.Fdt);
        // A hit or fail returns before the completion check, so finishing on a hit is caught on
        // the next update.
        if (aip.HitInfo.IsHit) {
            PerformProgress(true);
            return;
        } else if (aip.HitInfo.IsFail) {
            PerformProgress(false);
            return;
        }
        else {
            if (aip.ManuallyCancellable) {
                Vector2 delta = Controller.GetInputMovementDelta();
                // Once input differs from the entry input, the baseline drops to zero, so any
                // later movement cancels. For example, entering with (1, 0) held and keeping it
                // held does nothing; releasing sets the baseline to zero, and pressing any
                // direction afterwards stops the action. Changing straight from (1, 0) to (0, 1)
                // cancels at once.
                if (delta != _prevMoveDelta) {
                    _prevMoveDelta = Vector2.Zero;
                }

                if (delta != Vector2.Zero && delta != _prevMoveDelta) {
                    StopDefault();
                    return;
                }

                if (!Globals.Game.ModeManager.IsMouseOverGui) {
                    if (PlayerControllerKeyBinds.BindAttack.Pressed()) {
                        // Without a main-hand weapon the attack press is ignored and this update
                        // ends early.
                        if(PlayerEquipmentHelper.GetMainHandWeapon() == null) {
                            return;
                            }
                        Controller.LockDirection = false;
                        Controller.GetInputMovementDelta();
                        // Clearing acceleration and velocity stops the player in place before
                        // returning to NormalState.
                        Entity.System.General[Entity.Eid].Acceleration = Vector3.Zero;
                        Entity.System.General[Entity.Eid].Velocity = Vector3.Zero;
                        StopDefault();
                        return;
                    }

                    else if (InputState.UsingController && PlayerControllerKeyBinds.BindAltAttack.Released())
                    {
                        Controller.LockDirection = false;
                        Controller.GetInputMovementDelta();
                        // Stops manually instead of through StopDefault, which would already move
                        // to NormalState.
                        SetActionToNull();
                        PlayerActionService.SendActionInProgressStop(ActionInProgressStopStatus.Default);
                        Controller.OnActionInProgressStop(ActionInProgressStopStatus.Default);
                        _transitionShootCrossbow.Invoke();
                        return;
                    }
                }
            }
        }

        // CurrentProgress equal to RequiredProgress already counts as done.
        if (aip.CurrentProgress >= aip.RequiredProgress) {
            StopDefault();
        }
    }
}
