/*
 * Runs while the player holds another entity. Each frame it checks the carried entity through
 * PlayerController, moves the player at full speed and keeps the carried entity's floor height
 * matched to the player's. From here the player can interact, throw by entering ThrowingState, or
 * press grab to drop through ActionDrop. ActionDrop looks for a free spot in front of the player
 * and may slide the player to make room. Any carried status other than Ok detaches the entity and
 * returns to NormalState; BeforeRender draws a gamepad aim line while an attack key is held.
 */
using System;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Calratec.Input;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Services;
using Shared.Combat;
using Math = System.Math;
using DorleZa.Shared.Graphics;

namespace Calratec.Entities.PlayerState.PlayerStates;

internal class CarryState : PlayerState
{
    /// <summary>
    /// Pairs ActionDrop with a transition from CarryState to NormalState.
    /// </summary>
    private readonly PlayerActionTransition _actionDrop;
    private readonly PlayerTransition _transitionNormal;
    private readonly PlayerTransition _transitionThrow;

    public CarryState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
    {
        _actionDrop =
            new(ActionDrop, new(stateMachine, nameof(CarryState), nameof(NormalState)));
        _transitionNormal = new(stateMachine, nameof(CarryState), nameof(NormalState));
        _transitionThrow = new(stateMachine, nameof(CarryState), nameof(ThrowingState));
    }

    public override bool CheckCanEnter()
    {
        // Entry requires a carried entity; OnEnter and Update dereference CarriedEntity on that
        // basis.
        return Entity.CarriedEntity != null;
    }

    /// <summary>
    /// Marks the drop on the controller before detaching at the given position; false is passed
    /// where Update's forced detach passes true.
    /// </summary>
    public void Drop(Vector3 carriedPos)
    {
        Controller.JustDroppedCarried = true;
        Controller.SendDetach(carriedPos, false);
    }

    private bool ActionDrop()
    {
        if (Entity.CarriedEntity == null) return false;

        //i have piggyback
        var posBase = Entity.Position2;

        // Full bounding-box sizes of player and carried entity; half their sum is the centre
        // distance at which the two boxes just touch.
        Vector2 sizeBase = new(Entity.Shape.BoundingBox.Width, Entity.Shape.BoundingBox.Height);
        Vector2 sizeCarried = new(Entity.CarriedEntity.Shape.BoundingBox.Width,
            Entity.CarriedEntity.Shape.BoundingBox.Height);

        var dirVec = VectorExtension.DirectionToOrthonormalVector(Controller.GetIntDirection());

        // Example: with dirVec (1, 0), a 16x16 player and a 12x12 carried entity, the drop point
        // is (16 + 12) / 2 = 14 units to the right of the player's centre.
        var carriedPos = posBase + dirVec * (sizeBase + sizeCarried) / 2;

        var carriedPos3 = carriedPos.ToVector3Xyz(Entity.PositionZ);

        // Tests the carried entity's shape at the drop point against its own collision groups plus
        // interaction objects.
        var collision = PlayerStateHelper.CheckCollision(dirVec, posBase - carriedPos, carriedPos3,
            Entity.CarriedEntity.Shape, Entity.CarriedEntity.CollisionGroupMask | CollisionMasks.Interaction,
            Entity.CarriedEntity.TerrainStepHeight);

        if (!collision.Collision)
        {
            Drop(carriedPos3);
            return true;
        }

        // A free drop point, or a zero penetration depth, drops the entity there at once.
        var dist = collision.PenetrationDepth / 1;

        if (dist == 0)
        {
            Drop(carriedPos3);
            return true;
        }

        // A penetration deeper than the carried entity's size along the facing direction counts as
        // blocked; with dirVec (1, 0) and a 12-wide entity, any depth above 12 refuses the drop.
        if (dist > (dirVec * sizeCarried).Length()) return false;

        var midNormal = collision.PenetrationVector;

        // A penetration vector that cannot be normalised is replaced by the full centre offset,
        // with the facing direction as the unit normal.
        if (!midNormal.TryNormalize(out var unitNormal))
        {
            midNormal = dirVec * (sizeBase + sizeCarried) / 2;
            unitNormal = dirVec;
        }

        var midDot = Vector2.Dot(unitNormal, dirVec);

        Vector3 basePos;
        Vector3 carriedNew;

        // Past this point, the sign and size of midDot choose how the player and the carried
        // entity are shifted; a negative dot refuses the drop.
        if (midDot < 0) return false;

        if (midDot == 0)
        {
            // dirOrth swaps the absolute components, so for dirVec (1, 0) it is (0, 1);
            // multiplying by midNormal keeps only the side-on part, and both positions move back
            // by it.
            Vector2 dirOrth = new(Math.Abs(dirVec.Y), Math.Abs(dirVec.X));
            basePos = (posBase - dirOrth * midNormal).ToVector3Xyz(Entity.PositionZ);
            carriedNew = (carriedPos - dirOrth * midNormal).ToVector3Xyz(Entity.PositionZ);
        }
        else if (midDot < 0.7071)
        {
            Vector2 dirOrth = new(Math.Abs(dirVec.Y), Math.Abs(dirVec.X));
            // colNormalAbs is the collision normal rotated a quarter turn, (Y, -X); newDir undoes
            // the penetration and slides along it by mod1, weighted by the axis across the facing
            // direction.
            Vector2 colNormalAbs = new(collision.CollisionNormal.Y,
                -collision.CollisionNormal.X);
            var mod1 = Vector2.Dot(dirOrth, new(midNormal.Y / colNormalAbs.Y, midNormal.X / colNormalAbs.X));

            var newDir = -midNormal + colNormalAbs * mod1;

            basePos = (posBase + newDir).ToVector3Xyz(Entity.PositionZ);
            carriedNew = (carriedPos + newDir).ToVector3Xyz(Entity.PositionZ);
        }
        else if (midDot < 0.99f)
        {
            Vector2 colNormalAbs = new(collision.CollisionNormal.Y,
                -collision.CollisionNormal.X);
            // Same slide as the branch above, but mod1 is weighted by the absolute facing axis
            // instead of the axis across it.
            var mod1 = Vector2.Dot(new Vector2(Math.Abs(dirVec.X), Math.Abs(dirVec.Y)), new(midNormal.Y / colNormalAbs.Y, midNormal.X / colNormalAbs.X));

            var newDir = -midNormal + colNormalAbs * mod1;

            basePos = (posBase + newDir).ToVector3Xyz(Entity.PositionZ);
            carriedNew = (carriedPos + newDir).ToVector3Xyz(Entity.PositionZ);
        }
        else
        {
            // Nearly head-on: both positions move back by midNormal's projection on the facing
            // axis, so midNormal (3, 0.1) with dirVec (1, 0) shifts each by 3 units.
            var fix = Vector2.Dot(midNormal, dirVec) * dirVec;
            basePos = (posBase - fix).ToVector3Xyz(Entity.PositionZ);
            carriedNew = (carriedPos - fix).ToVector3Xyz(Entity.PositionZ);
        }

        // Both shifted positions are checked again, so the player is moved only when neither body
        // would overlap anything.
        var doesCollideBase = PlayerStateHelper.CheckCollision(dirVec, sizeBase, basePos, Entity.Shape,
            Entity.CollisionGroupMask, Entity.TerrainStepHeight);

        var doesCollideCarried = PlayerStateHelper.CheckCollision(dirVec, sizeCarried, carriedNew,
            Entity.CarriedEntity.Shape,
            Entity.CarriedEntity.CollisionGroupMask,
            Entity.CarriedEntity.TerrainStepHeight);

        if (doesCollideBase.Collision || doesCollideCarried.Collision) return false;

        // The player is moved before the drop so both bodies keep the checked spacing.
        Entity.Position = basePos;
        Drop(carriedNew);
        return true;
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        switch (damageResult.DamageInfo.DamageSourceType)
        {
            default:
                break;
        }
    }

    public override void OnEnter()
    {
        // Facing is unlocked on entry so the player can turn freely while carrying.
        Controller.LockDirection = false;
        Controller.SoftLockDir = false;
        PlayerActionService.SendCarrying();
        // The null-forgiving operator relies on CheckCanEnter having found a carried entity.
        Controller.OnCarrying(Entity.CarriedEntity!.Id);
    }

    public override void OnLeave()
    {
    }

    public override void Update(GameTime gameTime)
    {
        var carriedStatus = Controller.UpdateAndCheckCarriedEntityStatus();

        switch (carriedStatus)
        {
            case PlayerController.PlayerCarriedEntityStatus.Ok:
                Controller.UpdateSafeResetPoints();
                // The carried entity takes the player's floor height each frame so the two stay
                // level.
                Entity.CarriedEntity.FloorHeight = Entity.FloorHeight;
                PlayerStateHelper.UpdateMovement(Entity, Controller, 1);
                Controller.CheckForInteractions();

                // An interaction that reports success ends this frame's handling before throw or
                // drop input is read.
                if (PlayerControllerKeyBinds.BindInteract.Down() &&
                    Controller.Interact(PlayerControllerKeyBinds.BindInteract.Held(), false))
                {
                    return;
                }

                // On a gamepad the throw fires when the attack key is released, so it can be held
                // to aim with the line drawn in BeforeRender.
                if (InputState.UsingController)
                {
                    if (PlayerControllerKeyBinds.BindAttack.Released() ||
                        PlayerControllerKeyBinds.BindAltAttack.Released())
                    {
                        _transitionThrow.Invoke();
                        return;
                    }
                }

                // With the mouse, pressing an attack key throws at once, but only while the
                // controller reports that mouse clicks are available.
                if (Controller.MouseClicksAvailable())
                {
                    if (PlayerControllerKeyBinds.BindAttack.Down() ||
                        PlayerControllerKeyBinds.BindAltAttack.Down())
                    {
                        _transitionThrow.Invoke();
                        return;
                    }
                }

                if (PlayerControllerKeyBinds.BindGrab.Pressed())
                {
                    _actionDrop.Invoke();
                }

                break;

            default:
                // An undefined status value throws; every other defined status detaches with no
                // position and ends the carry.
                if (!Enum.IsDefined(carriedStatus))
                    throw new ArgumentOutOfRangeException();

                Controller.SendDetach(null, true);
                Controller.OnStopCarrying();
                _transitionNormal.Invoke();
                break;
        }
    }

    public override void BeforeRender()
    {
        // Draws a 100-unit white debug line from a point 8 units above the player, in screen
        // space, along the current facing while a gamepad attack key is held.
        if (InputState.UsingController)
        {
            if (PlayerControllerKeyBinds.BindAttack.Down() ||
                PlayerControllerKeyBinds.BindAltAttack.Down())
            {
                var offset = new Vector3(0, 0, 8);
                var position = Entity.Position + offset;
                var atOrigin = position.ToScreenSpace();
                var direction = Entity.Direction.DirectionToVector2();
                var rayLength = 100f;
                VisualDebug.Line(atOrigin, atOrigin + direction * rayLength, Color.White);
            }
        }
    }

    public override void DrawInWorldUI(SpriteBatch batch)
    {
        PlayerStateHelper.DrawInteractionsUI(batch, Entity, Controller);
    }
}
