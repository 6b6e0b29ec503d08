/*
 * Runs the lift of an entity the player has already started carrying, ending in CarryState on
 * success or NormalState on failure. Entry requires a carried entity that is still present in
 * GameState.Entities. OnEnter resets Timer, locks direction and announces the lift. Each Update
 * first checks the carried entity's status, and any failure detaches and returns to NormalState.
 * Otherwise it accumulates time until LiftTime has passed and the "lifting" animation is done.
 * Positive damage from an attack also cancels the lift.
 */
using System;
using Calratec.GameModels.Managers;
using Calratec.Multiplayer.Network;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Analytics;
using Shared.Combat;
using Shared.Entity;
using Calratec.GameModels.Services;
using static Calratec.GameModels.GameState;

namespace Calratec.Entities.PlayerState.PlayerStates;

internal class LiftingState : PlayerState
{
    private readonly PlayerTransition _transitionCarry;
    private readonly PlayerTransition _transitionNormal;
    /// <summary>
    /// The minimum value Timer must reach before the carry transition is checked.
    /// </summary>
    private const float LiftTime = 0.43333334f;

    public LiftingState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
    {
        _transitionCarry = new PlayerTransition(stateMachine, "LiftingState", "CarryState");
        _transitionNormal = new PlayerTransition(stateMachine, "LiftingState", "NormalState");
    }

    public override bool CheckCanEnter()
    {
        // Entry is refused when there is no carried entity or its id is no longer in the entity
        // map.
        if (Entity.CarriedEntity == null || !GameModels.GameState.Entities.ContainsKey(Entity.CarriedEntity.Id))
        {
            return false;
        }
        return true;
    }

    public override void OnEnter()
    {
        Timer = 0;
        Controller.LockDirection = true;
        // The null-forgiving operator relies on CheckCanEnter having required a carried entity.
        Controller.SendLifting(Entity.CarriedEntity!.Id, EntityAttachPriority.Manual);
        Controller.OnLifting(Entity.CarriedEntity.Id);
    }

    public override void OnLeave()
    {
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        // Only damage from attacks that deals more than zero breaks the lift; other sources are
        // ignored.
        if (damageResult.DamageInfo.DamageSourceType != DamageSourceType.Attack)
        {
            return;
        }
        if (damageResult.TotalDamageTaken <= 0) return;
        
        // Detaches locally, and the stop-lifting action is sent afterwards.
        EntityManager.Detach(Entity);
        
        //We won't send detachment, since the attacking entity should have sent it already
        PlayerActionService.SendStopLifting();
        Controller.OnStopLifting();
        _transitionNormal.Invoke();
    }

    public override void Update(GameTime gameTime)
    {
        //We don't allow running this state without a carried entity
        //This means that another entity has detached us
        var status = Controller.UpdateAndCheckCarriedEntityStatus();
        // Status values not listed here throw ArgumentOutOfRangeException.
        switch (status)
        {
            case PlayerController.PlayerCarriedEntityStatus.Ok:
            {
                break;
            }
            case PlayerController.PlayerCarriedEntityStatus.PlayerIsMissingCarriedId:
            case PlayerController.PlayerCarriedEntityStatus.EntityIsMissingInSystem:
            case PlayerController.PlayerCarriedEntityStatus.EntityIsFlaggedRemoved:
            case PlayerController.PlayerCarriedEntityStatus.EntityCarrierIsNotSetToPlayer:
            case PlayerController.PlayerCarriedEntityStatus.EntityIsNotSetAsMovable:
            {
                //Send "detach" action to other players
                Controller.SendDetach(null, true);
                Controller.OnStopLifting();
                _transitionNormal.Invoke();
                return;
            }
            default:
                throw new ArgumentOutOfRangeException();
        }

        Timer += Entity.Fdt;
        // Both conditions must hold; while the current animation is not named "lifting", the state
        // keeps waiting.
        if (Timer >= LiftTime && Controller.AnimationStateMachine.CurrentState.StateName == "lifting")
        {
            if (Controller.AnimationStateMachine.CurrentState.IsDone())
            {
                // The pattern requires a non-null carried entity with Carriable true; anything
                // else throws.
                if (Entity.CarriedEntity is { Carriable: true })
                {
                    _transitionCarry.InvokeAndUpdate(gameTime);
                }
                else
                {
                    throw new NotImplementedException("Should've transitioned out before coming here");
                }
            }
        }
    }
}
