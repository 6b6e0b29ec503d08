/*
 * Player state that throws the carried entity as soon as it is entered and then hands control back
 * to NormalState. OnEnter builds a default velocity from the facing direction. If aim assist is
 * enabled, HelpAim asks FindTarget for the best target and turns that into a throw velocity with
 * ThrowHelper. FindTarget scores entities touching a fan-shaped polyline in front of the player.
 * If no entity qualifies, it falls back to nearby construction sites that need the carried
 * materials. The polyline points and the entity list are static buffers shared by every instance
 * and rewritten on each search.
 */
using Calratec.Entities.Controllers;
using Calratec.Entities.Controllers.Legacy;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.Input;
using Calratec.UserSettings;
using Calratec.World;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Models.Items;
using System.Collections.Generic;
using Calratec.Database;

namespace Calratec.Entities.PlayerState.PlayerStates;

class ThrowingState : PlayerState
{
    /// <summary>
    /// Scratch list for the collision query, cleared before and after each FindTarget call so it
    /// keeps no entities between searches.
    /// </summary>
    private static readonly List<EntityWrapper> ReuseEntityWrappers = new();

    private static readonly Vector2[] AimLinePoints = new Vector2[6];
    /// <summary>
    /// AimLine wraps the same array FindTarget overwrites in place, so UpdateCollisionBox must run
    /// after the points change.
    /// </summary>
    private static readonly CollisionPolyLine AimLine = new(AimLinePoints);

    private readonly PlayerTransition _transitionNormal;

    public ThrowingState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
    {
        _transitionNormal = new(stateMachine, "ThrowingState", "NormalState");
    }

    /// <summary>
    /// The state can only be entered while something is being carried, since OnEnter reads
    /// CarriedEntity unconditionally.
    /// </summary>
    public override bool CheckCanEnter() => Entity.CarriedEntity is not null;

    public override void OnEnter()
    {
        Entity.Direction = Controller.ActionDirection;
        var carriedEntity = Entity.CarriedEntity;
        // The base throw speed is 240. Aim assist may replace this velocity and the facing
        // direction before the throw is sent.
        var velocity = VectorExtension.DirectionToVector2(Entity.Direction).ToVector3Xyz(0.05f) * 240f;
        var startPos = Entity.Position + PlayerAssets.DefaultCarryingOffset;
        if (GameUserSettings.GameplaySettings.ThrowAimAssist) HelpAim(startPos, ref velocity, carriedEntity);
        // If sending fails, the state leaves at once, skipping OnThrowing and the attack-held
        // locks.
        if (!Controller.TrySendThrowing(carriedEntity, startPos, velocity))
        {
            WarningHelper.Warning("Failed player throw");
            _transitionNormal.Invoke();
            return;
        }
        Controller.OnThrowing();
        // Both attack buttons are locked so that the press that triggered the throw does not also
        // start an attack.
        Controller.AttackHeldLock = Controller.AltAttackHeldLock = true;
    }

    public override void OnLeave()
    {
        Controller.SoftLockDir = false;
    }

    /// <summary>
    /// The state has no behaviour of its own after entry and only runs the transition back to
    /// NormalState.
    /// </summary>
    public override void Update(GameTime gameTime) => _transitionNormal.InvokeAndUpdate(gameTime);

    /// <summary>
    /// Turns the player toward the chosen target before computing the velocity. If the computed
    /// vertical component exceeds 32, the original velocity is kept, but the new facing direction
    /// remains.
    /// </summary>
    public void HelpAim(Vector3 startPosition, ref Vector3 throwVelocity, EntityWrapper carriedEntity)
    {
        var newTarget = FindTarget(Entity.Position, Entity.Direction, carriedEntity);
        if (newTarget is null) return;
        // heightOffset is half the target's collision height for entities, or -6 for construction
        // sites.
        var (newPosition, newVelocity, heightOffset) = newTarget.Value;

        var v = VectorExtension.ToVector2((newPosition - Entity.Position));
        Entity.Direction = Vector2.Normalize(v).ToFloatDirection();

        var newThrowVelocity = ThrowHelper.CalculateThrow(newPosition,
                                                          newVelocity,
                                                          startPosition,
                                                          heightOffset,
                                                          240f).Item1;
        if (newThrowVelocity.Z > 32f) return;
        throwVelocity = newThrowVelocity;
    }

    /// <summary>
    /// Returns the target's position, velocity and height offset, or null when nothing scores.
    /// Lower scores are better.
    /// </summary>
    public (Vector3, Vector3, float)? FindTarget(Vector3 position, float direction, EntityWrapper carriedEntity)
    {
        (Vector3, Vector3, float)? bestEntity = null;
        var directionVector = VectorExtension.DirectionToVector2(direction); // normalized
        var directionVectorNormal = directionVector.ToNormalDirection();

        // An entity must lie within this distance of the aim point to be considered at all.
        const float maxDistanceDeviation = 32f; // max distance from target center to begin ignoring all distances from target center
        const float maxThrowDistance = 120f; // Unit: screen pos
        const float maxAimDistance = 90f;
        var throwerScreenPosition = position.ToScreenSpace();

        var throwDistance = 0f;
        // Sets how far ahead the aim point lies for each input mode. Mode 0 uses the mouse
        // distance from the player, capped at 90. Mode 1 scales 90 by the thumbstick length. Modes
        // 2 to 4 use the full 90. Any other mode leaves 0, so the aim point sits on the thrower.
        switch (InputState.Mode)
        {
            case 0:
                throwDistance = System.Math.Min((InputManager.MousePosition - Globals.Game.Player.Position.ToScreenSpace()).Length(), maxAimDistance);
                break;
            case 1:
                throwDistance = (float)InputManager.RightThumbLength * maxAimDistance;
                break;
            case 2:
            case 3:
            case 4:
                throwDistance = maxAimDistance;
                break;
        }
        // For example, facing right with the mouse 50 units away puts the aim point 50 units to
        // the right of the thrower.
        var aimPosition = throwerScreenPosition + directionVector * throwDistance;

        const float aimLineMaxWidth = 6f;
        const float xyFractionCurvature = 2f;

        // The six points zigzag into a fan: one edge runs from 6 to 12 sideways out to 120 ahead,
        // a spoke goes from the origin straight ahead, and the other edge mirrors the first. Any
        // entity touching a segment is a candidate.
        AimLinePoints[0] = directionVectorNormal * aimLineMaxWidth;
        AimLinePoints[1] = directionVectorNormal * aimLineMaxWidth * xyFractionCurvature + directionVector * maxThrowDistance;

        AimLinePoints[2] = Vector2.Zero;
        AimLinePoints[3] = directionVector * maxThrowDistance;

        AimLinePoints[4] = -directionVectorNormal * aimLineMaxWidth * xyFractionCurvature + directionVector * maxThrowDistance;
        AimLinePoints[5] = -directionVectorNormal * aimLineMaxWidth;

        AimLine.UpdateCollisionBox();

        var bestScore = float.MaxValue;
        // Rejects entities more than 32 from the aim point or 120 from the thrower. The score adds
        // distance/16 to the perpendicular offset from the aim ray. For example, 16 from the aim
        // point and 3 off the ray scores 4. ForceHit lowers the score by 1 and Immovable raises it
        // by 1.
        void updateScore(EntityWrapper entity)
        {
            var screenPosition = entity.Position.ToScreenSpace();
            var distance = Vector2.Distance(screenPosition, aimPosition);
            if (distance > maxDistanceDeviation) return;

            if (Vector2.Distance(screenPosition, throwerScreenPosition) > maxThrowDistance) return;

            var score = distance / 16f; // The further we are from the target, the higher it is
            var distanceDeviation = screenPosition - throwerScreenPosition;
            score += System.Math.Abs(directionVector.Cross(distanceDeviation));

            if (entity.Mask.HasFlags(Shared.Entity.Components.Component.ForceHit))
                score -= 1;
            if (entity.Immovable)
                score += 1;
            // The strict comparison keeps the first entity found when scores tie.
            if (!(score < bestScore)) return;
            bestScore = score;
            bestEntity = (entity.Position, entity.Velocity + entity.ExtraVelocity, entity.CollisionHeight / 2f);
        }

        var carryingStone = carriedEntity.BaseGuid == EntityIds.FlintEntityGuid;
        var carryingLumber = carriedEntity.BaseGuid == EntityIds.LumberResourceEntityGuid;
        var carryingBuildingMaterials = carriedEntity.ConstructionMaterials is {IsEmpty: false};

        ReuseEntityWrappers.Clear();
        // The polyline is in local space, so it is offset by the thrower's 2D position for the
        // query.
        Entity.System.CollisionGroup.GetEntitiesTouchingCollision(AimLine, position.ToVector2(), ReuseEntityWrappers);
        foreach (var other in ReuseEntityWrappers)
        {
            if (other.Eid == Entity.Eid || other.Id == Entity.CarriedId) continue;
            // Entities with Health always pass this check. Others are kept only when a carried
            // stone meets a stone resource or carried lumber meets a felled tree. Even then, they
            // are dropped when building materials are carried and the entity's collision mask has
            // IgnoreAll.
            if (!other.Mask.HasFlags(Shared.Entity.Components.Component.Health) &&
                ((!carryingStone || other.BaseGuid != EntityIds.StoneResourceEntityGuid) &&
                 (!carryingLumber || other.BaseGuid != EntityIds.TreeEntityGuid || other.Controller.State != TreePhysicalState.Felled) ||
                 (carryingBuildingMaterials && other.CollisionGroupMask.HasFlags(CollisionMasks.IgnoreAll)))) continue;
            if (other.Mask.HasFlags(Shared.Entity.Components.Component.Projectile) && other.IsThrown) continue; // Just limiting this case specifically
            // Skips entities whose height differs from the thrower's by more than 24.
            if (System.Math.Abs(position.Z - other.PositionZ) > 24) continue; // Skip entities that are too far away in heights
            updateScore(other);
        }
        ReuseEntityWrappers.Clear();

        // Any entity target takes precedence over construction sites.
        if (bestEntity is not null) return bestEntity;

        // Allow throwing item towards construction sites
        if (WorldHandler.Mode == WorldHandler.WorldMode.Exterior && carriedEntity.ConstructionMaterials is { } constructionMaterials)
        {
            // The aim polyline's bounding box is scaled into tile units so it can be compared with
            // each site's TileBounds.
            var aimArea = AimLine.GetBoundingBoxRectangle(position.ToVector2()) * SharedGlobals.InverseTileSize;
            foreach (var constructionSite in GameState.ConstructionSites.Values)
            {
                if (!aimArea.Intersects(constructionSite.TileBounds.ToRectangleF())) continue;
                var constructionSiteRequirements = constructionSite.ConstructionModel.ConstructionMaterialsRequirement;
                // See if we are meeting any requirement
                if (constructionSiteRequirements.IsEmpty) continue;
                var pickedUpRequirement = false;
                foreach (var (key, _) in constructionMaterials.MaterialAmounts)
                {
                    if (constructionSiteRequirements.GetAmountForResource(key) <= 0) continue;
                    pickedUpRequirement = true;
                    break;
                }
                if (!pickedUpRequirement) continue;
                // Clamping the aim point to the site rectangle gives the nearest point on the
                // site. That point is scored like an entity but without the flag modifiers.
                var closestTarget = Vector2.Clamp(aimPosition,
                    constructionSite.AreaTopLeft + new Vector2(0, 0),
                    constructionSite.AreaBottomRight - new Vector2(0, 0));
                var distance = Vector2.Distance(closestTarget, aimPosition);
                if (distance > maxDistanceDeviation) continue;
                if (Vector2.Distance(closestTarget, throwerScreenPosition) > maxThrowDistance) continue;
                var score = distance / 16f; // The further we are from the target, the higher it is
                var distanceDeviation = closestTarget - throwerScreenPosition;
                score += System.Math.Abs(directionVector.Cross(distanceDeviation));
                if (!(score < bestScore)) continue;
                bestScore = score;
                // After the site wins, the landing point is clamped 5 units inside its edges so
                // the throw lands within the site.
                closestTarget = Vector2.Clamp(aimPosition,
                    constructionSite.AreaTopLeft + new Vector2(5, 5),
                    constructionSite.AreaBottomRight - new Vector2(5, 5));
                bestEntity = (closestTarget.ToVector3Xy(), Vector3.Zero, -6f);
            }

            if (bestEntity is not null) return bestEntity;
        }

        return null;
    }
}
