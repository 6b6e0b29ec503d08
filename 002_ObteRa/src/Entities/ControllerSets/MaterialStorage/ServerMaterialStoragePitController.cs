/*
 * Keeps a rectangular pit in front of a building and scans it on a short timer, taking in loose
 * world items and carried resource entities. The rectangle's world position comes from the
 * building being updated when the entity is initialized. During Update, ServerTempState must hold
 * that building and the world being updated. Each scan first loots world items whose position lies
 * inside the rectangle into the building's storage inventory. It then looks at carriable entities
 * near the ground: matching resources go into the storage chosen by the "type" parameter, and
 * anything else is flung back out over the nearest edge. The two static lists are shared by every
 * pit instance and cleared before each use.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa.Entities.Controllers;
using ObteRa.Helpers;
using ObteRa.Models;
using ObteRa.Models.Items;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;
using ObteRa.World;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Entity.Base;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Helpers;
using Component = Shared.Entity.Components.Component;

namespace ObteRa.Entities.ControllerSets.MaterialStorage
{
    [ControllerParameter(typeof(IOStorageType), "type", IOStorageType.Storage)]
    public class ServerMaterialStoragePitController : AbstractController
    {
        /// <summary>
        /// Width of the pit: six tiles in world units.
        /// </summary>
        private const int XSize = 6 * SharedGlobals.TileSize;
        /// <summary>
        /// Height of the pit: two tiles plus two world units.
        /// </summary>
        private const int YSize = 2 * SharedGlobals.TileSize + 2;

        /// <summary>
        /// Holds one scan's world item query result; it is cleared before each fill, so no items
        /// carry over between scans or instances.
        /// </summary>
        private static readonly List<ServerWorldItemModel> ReusableLootList = new();

        /// <summary>
        /// Seconds between scans; 0.1 allows at most ten scans per second.
        /// </summary>
        public static readonly float CheckTime = .1f;
        
        private IOStorageType _storageType;

        /// <summary>
        /// Set once in EntityInitialize. If no building was present it keeps its default zero size
        /// at the origin, so later queries cover nothing.
        /// </summary>
        private Microsoft.Xna.Framework.Rectangle _worldBounds;
        /// <summary>
        /// Receives the entities found in the rectangle on each scan; it is cleared before each
        /// fill.
        /// </summary>
        private static readonly List<EntityWrapper> EntityWrappersReuseList = new List<EntityWrapper>();

        private float _checkTimer;
        
        /// <summary>
        /// Must run while ServerTempState.CurrentlyUpdatingBuilding is set; otherwise it warns and
        /// leaves _storageType and _worldBounds at their defaults.
        /// </summary>
        public override void EntityInitialize()
        {
            var currentBuilding = ServerTempState.CurrentlyUpdatingBuilding;
            if (currentBuilding == null)
            {
                ServerWarningHelper.Warning("ServerMaterialStoragePitController spawned without a building.");
                return;
            }
            
            // The world origin is the building's tile location scaled to world units plus this
            // entity's own offset; with TileSize T, tile (3,4) and offset (8,0) give (3T+8, 4T).
            var buildingWorldPosition = currentBuilding.InstanceModel.TileBounds.Location.ToVector3Xy() * SharedGlobals.TileSize + Entity.Position;
            _storageType = Parameters.GetEnum<IOStorageType>("type");
            // Only X and Y are used, truncated to int. The rectangle extends right and down from
            // that corner by XSize and YSize.
            _worldBounds = new Microsoft.Xna.Framework.Rectangle((int)buildingWorldPosition.X, (int)buildingWorldPosition.Y, XSize, YSize);
        }

        /// <summary>
        /// Returns a world point just outside the rectangle, past the edge chosen from the entity's
        /// distances to the right and bottom edges; the entity's size pushes the point one full
        /// width or height beyond that edge.
        /// </summary>
        private Vector2 GetClosestPositionToEdge(EntityWrapper otherEntity)
        {
            // Entities without the Collision component count as 16 by 16.
            var otherEntityWidth = otherEntity.MaskRef.HasFlag(Component.Collision) ? otherEntity.Shape.BoundingBox.Width : 16;
            var otherEntityHeight = otherEntity.MaskRef.HasFlag(Component.Collision) ? otherEntity.Shape.BoundingBox.Height : 16;
            var worldBoundsSizeV2 = _worldBounds.Size.ToVector2();
            var entityPosInsideBounds = otherEntity.Position2 - new Vector2(_worldBounds.X, _worldBounds.Y);
            var halfWorldBoundsSize = worldBoundsSizeV2 / 2;
            var pos = new Vector2(0, 0);

            // For a 100 by 40 rectangle and an entity at local (20,10): right = 80 and bottom =
            // 30. Since 80 >= 50 and 80 >= 30, the first branch picks local (-width, 10), just off
            // the left edge.
            var right = worldBoundsSizeV2.X - entityPosInsideBounds.X;
            var bottom = worldBoundsSizeV2.Y - entityPosInsideBounds.Y;

            // The left and right cases are tested before the top and bottom ones. If none of the
            // four cases matches, pos stays (0,0) and the result is the rectangle's top-left
            // corner.
            if (right >= halfWorldBoundsSize.X && right >= bottom)
            {
                // To the right, it's furthest away
                pos.X = -otherEntityWidth;
                pos.Y = entityPosInsideBounds.Y;
            } else if (right <= halfWorldBoundsSize.X && right <= bottom)
            {
                // left
                pos.X = worldBoundsSizeV2.X + otherEntityWidth;
                pos.Y = entityPosInsideBounds.Y;
            }
            else if (bottom >= halfWorldBoundsSize.Y && bottom >= right)
            {
                // top
                pos.X = entityPosInsideBounds.X;
                pos.Y = -otherEntityHeight;
            } else if (bottom <= halfWorldBoundsSize.Y && bottom <= right)
            {
                // bottom
                pos.X = entityPosInsideBounds.X;
                pos.Y = worldBoundsSizeV2.Y + otherEntityHeight;
            }

            return pos + new Vector2(_worldBounds.X, _worldBounds.Y);
        }

        /// <summary>
        /// Launches an entity up and away. A nearly still entity is sent toward the closest outside
        /// point; a moving one keeps its own horizontal heading.
        /// </summary>
        private void ThrowEntityOut(EntityWrapper otherEntity)
        {
            var otherEntityVelX = otherEntity.VelocityX;
            var otherEntityVelY = otherEntity.VelocityY;

            Vector3 dirToThrow;
            
            // Both velocity components must be under 0.2 in magnitude for the entity to count as
            // still.
            if (MathF.Abs(otherEntityVelX) < 0.2f && MathF.Abs(otherEntityVelY) < 0.2f)
            {
                var closestPosition = GetClosestPositionToEdge(otherEntity);
                dirToThrow = new Vector3(closestPosition.X - otherEntity.Position.X, closestPosition.Y - otherEntity.Position.Y, 0);
                if (dirToThrow == Vector3.Zero)
                {
                    // The fallback (1,1,0) is not normalized, so its horizontal length is about
                    // 1.41 rather than 1.
                    dirToThrow = new Vector3(1, 1, 0);
                }
                else
                {
                    dirToThrow.Normalize();
                }

                // Z is set after normalizing, so the vector is a horizontal unit direction plus an
                // upward component of 1.
                dirToThrow.Z = 1;
            }
            else
            {
                dirToThrow = new Vector3(otherEntityVelX, otherEntityVelY, 0);
                if (dirToThrow == Vector3.Zero)
                {
                    dirToThrow = new Vector3(1, 1, 0);
                }
                else
                {
                    dirToThrow.Normalize();
                }

                dirToThrow.Z = 1;
            }
            
            // Horizontal parts are scaled by 75 and the vertical part by 100. A heading of (1,0)
            // gives a velocity of (75, 0, 100).
            var vel = dirToThrow;
            vel.X *= 75;
            vel.Y *= 75;
            vel.Z *= 100;

            // X and Y are kept and the entity is lifted to height 16 before the velocity is
            // applied.
            var newPos = new Vector3(otherEntity.Position.X, otherEntity.Position.Y, 16);
                
            otherEntity.Position = newPos;
            otherEntity.Velocity = vel;

            // Applies an aura that ignores collisions until the entity is on the ground; the aura
            // is not synced.
            ServerManagers.AuraServerManager.TryApplyAuraToEntity("aura:special:ignore_collisions_until_on_ground", otherEntity.ToServerEntity(), null, null, SyncStrategy.NoSync());
        }

        /// <summary>
        /// Adds CheckTime to the timer instead of resetting it, so leftover time carries over. With
        /// Fdt 0.016, the first call drops the timer to -0.016 and scans, leaving 0.084, and later
        /// scans come about every seven frames.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            _checkTimer -= Entity.Fdt;
            if (_checkTimer > 0)
            {
                return;
            }

            _checkTimer += CheckTime;
            // Needs a world model that has a parent world, because entity collisions are looked up
            // by the parent world id.
            if (ServerTempState.CurrentlyUpdatingWorldModel == null)
            {
                return;
            }
            
            if (ServerTempState.CurrentlyUpdatingWorldModel.ParentWorldId is null)
            {
                return;
            }
            
            if (ServerTempState.CurrentlyUpdatingBuilding == null)
            {
                return;
            }

            // The "type" parameter selects the building's main storage or its output storage. Any
            // other enum value throws.
            var inventoryResourceStorageId = _storageType switch
            {
                IOStorageType.Storage => ServerTempState.CurrentlyUpdatingBuilding.InstanceModel.ResourceStorageId,
                IOStorageType.Output => ServerTempState.CurrentlyUpdatingBuilding.InstanceModel.OutputResourceStorageId,
                _ => throw new ArgumentOutOfRangeException()
            };

            if (inventoryResourceStorageId == null)
            {
                return;
            }
            
            if (!ServerGameState.TryGetResourceStorage(inventoryResourceStorageId.Value, out var inventoryResourceStorage))
            {
                return;
            }
            
            // Without a collision structure for the parent world, the whole scan is skipped,
            // including looting.
            var entityCollisions = ServerWorldHandler.GetEntityCollisionsOrNull(ServerTempState.CurrentlyUpdatingWorldModel.ParentWorldId.Value);

            if (entityCollisions is null)
            {
                return;
            }
            
            var worldId = ServerTempState.CurrentlyUpdatingWorldModel.ParentWorldId ?? ServerTempState.CurrentlyUpdatingWorldModel.Id;

            if (ServerRunState.WorldToWorldItemTreeMap.TryGetValue(worldId, out var worldItemTree))
            {
                // This return ends the whole Update, so the entity pass below is also skipped when
                // the building has no storage inventory.
                if (ServerTempState.CurrentlyUpdatingBuilding.InstanceModel.StorageInventoryId == null)
                {
                    return;
                }
                
                // The query result is copied into the list before anything is looted, so the loop
                // enumerates the copy rather than the tree's own result.
                ReusableLootList.Clear();
                ReusableLootList.AddRange(worldItemTree.QueryFast(_worldBounds.ToRectangleF()));
                foreach (var lootModel in ReusableLootList)
                {
                    // XNA's Rectangle.Contains includes the left and top edges but excludes the
                    // right and bottom ones.
                    if (_worldBounds.Contains(lootModel.WorldItemModel.Position.ToVector2()))
                    {
                        WorldItemServerManager.TryLootWorldItem(lootModel, Entity.Id, ServerTempState.CurrentlyUpdatingBuilding.InstanceModel.StorageInventoryId!.Value);
                    }
                }
            }

            EntityWrappersReuseList.Clear();
            entityCollisions.GetEntitiesInRectangleArea(_worldBounds.ToRectangleF(), EntityWrappersReuseList);
            foreach (var entityModel in EntityWrappersReuseList)
            {
                // Entities higher than 24 are ignored; this covers thrown entities while they are
                // still in the air.
                if (entityModel.PositionZ > 24)
                {
                    continue;
                }
                
                if (entityModel.Id == Entity.Id)
                {
                    // Cannot suck yourself in
                    continue;
                }

                if (!entityModel.MaskRef.HasFlag(Component.Carriable))
                {
                    continue;
                }

                if (!entityModel.Carriable)
                {
                    continue;
                }
                
                // An entity held by a carrier is considered only when that carrier has the
                // IsCarrier flag and is driven by a ServerCart2Controller; uncarried entities pass
                // this check.
                var carrier = entityModel.CarrierEntity;
                if (carrier != null)
                {
                    if (!carrier.Mask.HasFlags(Component.IsCarrier))
                    {
                        continue;
                    }

                    if (carrier.Controller is not ServerCart2Controller)
                    {
                        continue;
                    }
                }

                // Entities with no construction materials are thrown out, and the scan moves on to
                // the next entity.
                if (entityModel.ConstructionMaterials == null || entityModel.ConstructionMaterials.IsEmpty)
                {
                    ThrowEntityOut(entityModel);
                    continue;
                }

                if (entityModel.PositionZ <= 24) // Only lets entities at the bottom level enter
                {
                    // From here on, every outcome except a null server entity returns. So each
                    // scan deposits, empties a bucket into storage, or rejects-and-throws at most
                    // one entity.
                    if (!inventoryResourceStorage.CanAdjustByConstructionMaterialsAggregate(entityModel.ConstructionMaterials))
                    {
                        // This means we have received the wrong resource!
                        if (entityModel.BaseGuid == EntityIds.BucketEntityGuid)
                        {
                            // A bucket whose contents fit this storage is emptied into it instead
                            // of being thrown out.
                            var serverEntityModel = entityModel.ToServerEntity();
                            if (serverEntityModel != null && serverEntityModel.TryGetBucketContentFromEntity(out var resourceId, out var amount))
                            {
                                // Let's check if we can deposit it into this storage then
                                if (inventoryResourceStorage.CanAdjustByAmount(resourceId, amount))
                                {
                                    // Actually lets just deposit it into this storage
                                    if (BuildingsServerManager.TryAddResourceAggregateIntoStorage(resourceId, amount, ServerTempState.CurrentlyUpdatingBuilding))
                                    {
                                        EntityServerManager.SetBucketContent(serverEntityModel, BucketEntityHelperShared.BucketContentType.Empty, "", 0);
                                        return;
                                    }
                                }
                            }
                        }
                        
                        ThrowEntityOut(entityModel);
                        return;
                    }

                    // If the entity has no server entity, nothing happens to it and the loop moves
                    // on to the next one.
                    var serverEntity = entityModel.ToServerEntity();

                    if (serverEntity != null)
                    {
                        // A successful deposit plays the storage impact sound at the entity's
                        // position; a refused deposit throws the entity out.
                        if (BuildingsServerManager.TryDepositResourceEntityIntoStorage(serverEntity, ServerTempState.CurrentlyUpdatingBuilding.InstanceModel.Id))
                        {
                            ServerSendMessageHelper.PlaySoundOnPosition(serverEntity.Position, serverEntity.WorldId, "event:/hits/impact/impact_storage");
                        }
                        else
                        {
                            ThrowEntityOut(entityModel);
                        }

                        return;
                    }
                }
            }
        }
    }
}
