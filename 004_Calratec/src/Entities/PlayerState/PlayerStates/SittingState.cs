/*
 * Seats the local player on a chair entity and keeps them there until an action key is pressed,
 * they take damage, or the chair goes away. OnEnter reads Controller.ChairEntityCandidateTuple,
 * which holds the chair and a flag for remembering the pre-sit position. It then attaches the
 * player to the chair, sends the sitting action and points the camera at the chair. Update snaps
 * the player onto the chair every frame. OnLeave undoes the attachment, restores the camera and
 * position, and clears the candidate.
 */
using DorleZa.Shared.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Helpers;
using Shared.Combat;

namespace Calratec.Entities.PlayerState.PlayerStates;

public class SittingState : PlayerState
{
    private readonly PlayerTransition _transitionNormal;
    private Vector3? _positionBeforeSitting;

    public SittingState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
    {
        _transitionNormal = new PlayerTransition(stateMachine, "SittingState", "NormalState");
    }

    public override bool CheckCanEnter() => true;

    public override void OnEnter()
    {
        if (!Controller.ChairEntityCandidateTuple.HasValue)
        {
            _transitionNormal.Invoke();
            return;
        }

        // Item2 decides whether the current position is kept for the return trip; when false it
        // stays null and leaving does not restore it.
        _positionBeforeSitting = Controller.ChairEntityCandidateTuple.Value.Item2
            ? Entity.Position
            : null;

        var chairEntity = Controller.ChairEntityCandidateTuple.Value.Item1;
        // If attaching fails, the method returns before anything is sent or the camera moves.
        if (!EntityManager.TryAttach(chairEntity, Entity, localForceAttach: true))
        {
            return;
        }

        // Whatever the player was carrying is detached before the sitting message goes out.
        if (Entity.CarriedEntity != null)
        {
            EntityManager.Detach(Entity, _positionBeforeSitting, false);
        }

        PlayerActionService.SendSitting(chairEntity.Id, _positionBeforeSitting);
        Controller.OnSitting(chairEntity.Id);

        Globals.Game.Camera.FollowTarget(chairEntity);
    }

    public override void OnLeave()
    {
        Globals.Game.Camera.FollowTarget(Globals.Game.Player);
        Controller.ChairEntityCandidateTuple = null;

        // When still carried, the player is detached and placed at the remembered position, or at
        // the carrier's exit position if none was stored.
        var carryingEntity = EntityUtility.GetCarrierEntity(Entity);
        if (carryingEntity != null)
        {
            EntityManager.Detach(carryingEntity, null, true);
            Entity.Position = _positionBeforeSitting ?? VehicleHelper.GetVehicleExitPosition(Entity, carryingEntity);
        }
        else
        {
            Entity.Position = _positionBeforeSitting ?? Entity.Position;
        }

        // Update sets Immovable every frame while seated, so it is cleared here on the way out.
        Entity.Immovable = false;
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        _transitionNormal.Invoke();
    }

    public override void Update(GameTime gameTime)
    {
        var carryingEntity = EntityUtility.GetCarrierEntity(Entity);

        // Any action key, or a chair that is missing or removed, ends the sit.
        if (Input.PlayerControllerKeyBinds.BindAttack.Pressed() || Input.PlayerControllerKeyBinds.BindAltAttack.Pressed() ||
            Input.PlayerControllerKeyBinds.BindDash.Pressed() || Input.PlayerControllerKeyBinds.BindGrab.Pressed() ||
            Input.PlayerControllerKeyBinds.BindInteract.Pressed() || carryingEntity == null || carryingEntity.Removed)
        {
            _transitionNormal.Invoke();
            return;
        }

        var velocity = Controller.GetInputMovementDelta();
        if (velocity != Vector2.Zero)
        {
            Entity.Direction = velocity.To8Direction();
        }

        // The candidate chair overrides the looked-up carrier, and the player is pinned at its
        // position plus its CarryingOffset.
        if (Controller.ChairEntityCandidateTuple.HasValue)
        {
            carryingEntity = Controller.ChairEntityCandidateTuple.Value.Item1;

            Entity.Position = carryingEntity.Position + carryingEntity.CarryingOffset;
            Entity.Immovable = true;
        }
    }

    public void ForceLeave()
    {
        _transitionNormal.Invoke();
    }
}
