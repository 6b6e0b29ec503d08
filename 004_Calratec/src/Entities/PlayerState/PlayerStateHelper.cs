/*
 * Shared helpers that player states use for collision resolution, interaction and aim prompts, and
 * movement input. CheckCollision asks the world for all contacts into one static list, reorients
 * contacts that face along n1, and returns the deepest as a single result. UpdateMovement and
 * StopMovement drive the entity's acceleration from input. They keep the movement-keys flag in
 * step with both the action service and the controller, sending an event only on a change.
 */
using DorleZa.Shared.Collision;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Calratec.CandideUI.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.Collision;
using Shared.Models.Interaction;
using Shared.Entity;

namespace Calratec.Entities.PlayerState;

public static class PlayerStateHelper {
    /// <summary>
    /// Reused scratch list: CheckCollisions fills it and it is cleared before CheckCollision
    /// returns a result, so calls must not overlap.
    /// </summary>
    private static readonly List<CollisionData> CollisionData = new List<CollisionData>();

    public static CollisionData CheckCollision(Vector2 n1, Vector2 currentPosToPreviousPos, Vector3 position,
        CollisionShape shape, CollisionMasks mask, float stepHeight) {
        var collision = true;
        Calratec.World.WorldHandler.CheckCollisions(position, currentPosToPreviousPos, shape,
            mask, stepHeight, CollisionData);
        if (CollisionData.Count == 0) {
            return default;
        }

        var mostPenetratedResult = new CollisionData();
        float maxSoFar = 0;
        foreach (var collisionData in CollisionData) {
            var new_ = collisionData;
            // Contacts with an entity that opts out of entity collision are ignored.
            if (collisionData.Data is CollisionSpecialGroupLeaf { Entity: { NoEntityCollision: true } }) {
                continue;
            }

            // A contact whose normal points along n1 and has no positive penetration is flipped:
            // point, normal and push direction are negated, and depth becomes minus the projection
            // of the contact point on n1. As a result, a point lying against n1 yields positive
            // depth.
            if (Vector2.Dot(collisionData.CollisionNormal, n1) > 0 && collisionData.PenetrationDepth <= 0f) {
                var pushDirection = collisionData.PenetrationVector;
                // A near-zero penetration vector, with squared length up to 1e-6, is replaced by
                // the normalized contact point.
                if (pushDirection.LengthSquared() <= 1e-06f) {
                    pushDirection = Vector2.Normalize(collisionData.CollisionPoint);
                }

                new_ = new CollisionData(-collisionData.CollisionPoint, -collisionData.CollisionNormal,
                  -pushDirection,
                    -Vector2.Dot(collisionData.CollisionPoint, n1));
            }

            // maxSoFar starts at 0, so negative depths are never chosen, and the >= comparison
            // lets a later contact win ties.
            if (new_.PenetrationDepth >= maxSoFar) {
                mostPenetratedResult = new_;
                maxSoFar             = new_.PenetrationDepth;
            }
        }

        CollisionData.Clear();
        // Depth under 0.5 is reported as no collision while the deepest data is still returned;
        // for example, depth 0.3 gives Collision false.
        if (mostPenetratedResult.PenetrationDepth < 0.5f) {
            collision = false;
        }

        mostPenetratedResult.Collision = collision;
        return mostPenetratedResult;
    }

    public static void DrawInteractionsUI(SpriteBatch batch, EntityWrapper entity, PlayerController controller) {
        if (!Globals.Game.WorldCanSeeInput || Globals.DisableGui) {
            return;
        }

        Interaction interaction = controller.NextInteraction;
        // Any non-null interaction, whatever its type, draws the interact keybind prompt at the
        // entity.
        if (interaction != null) {
            switch (interaction.Type) {
                case InteractionType.PLACE_BLUEPRINT:
                    break;
                case InteractionType.CRAFTING_STATION:
                    break;
                case InteractionType.SHOP:
                    break;
                case InteractionType.CORPSE:
                    break;
                case InteractionType.LANDFILL_CHEST:
                    break;
                case InteractionType.BLUEPRINT_SHRINE:
                    break;
                case InteractionType.BLACKSMITH:
                    break;
                case InteractionType.SHIP_RESOURCE_CHEST:
                    break;
            }
            PlayerInputDisplayHelper.DrawPlayerInputSuggestion(batch, Input.Keybinds.Interact,
                entity);
        }
    }

    public static void DrawShootPreview(EntityWrapper entity) {
        // Drawn only while a controller is in use and alt attack is held. It is a 100-unit debug
        // line in screen space, starting 8 units above the entity and running along its facing.
        if (Input.InputState.UsingController &&
            Input.PlayerControllerKeyBinds.BindAltAttack.Down())
        {
        Vector3
            vecOffset = new Vector3(0, 0, 8);
        Vector2
            screenOrigin = (entity.Position + vecOffset)
                .ToScreenSpace(),
            facing = entity.Direction.DirectionToVector2();
        float length = 100;
        VisualDebug.Line(screenOrigin, screenOrigin + facing * length, Color.White, 1f);
    }
    }

    public static Vector2 UpdateMovement(EntityWrapper entity, PlayerController controller,
        float scale = 1f) {
        Vector2 delta = controller.GetInputMovementDelta();

        entity.System.General[entity.Eid].Accelerate(delta, scale);

        // Events fire only on edges: releasing all keys while the flag is set sends one release,
        // and the first non-zero input while it is unset sends one press. The service is told
        // before the controller.
        if (delta == Vector2.Zero && controller.MovementKeysPressed) {
            GameModels.Services.PlayerActionService.SendMovementKeysReleased();
            controller.OnMovementKeysReleased();
        } else if (delta != Vector2.Zero && !controller.MovementKeysPressed) {
            GameModels.Services.PlayerActionService.SendMovementKeysPressed(MovementKeysStatus.Default);
            controller.OnMovementKeysPressed(MovementKeysStatus.Default);
        }

        return delta;
    }

    public static void StopMovement(EntityWrapper entity, PlayerController controller) {
        // Only acceleration is cleared, not velocity.
        entity.System.General[entity.Eid].Acceleration = Vector3.Zero;
        if (controller.MovementKeysPressed) {
            GameModels.Services.PlayerActionService.SendMovementKeysReleased();
            controller.OnMovementKeysReleased();
        }
    }
}
