/*
 * Applies server-sent entity, furniture and internal resource storage data to the client's local
 * game state. EntityController spawns entities into GameState.Entities and the EntitySystem,
 * replaces or forgets them, and routes per-entity controller messages. Movement updates are queued
 * in QueueUpdateEntitiesInfo, then drained once in UpdateEntityInfos: packages are sorted by
 * timestamp and only the newest message per entity is applied, either directly or through
 * DeadReckoningSystem. InternalResourceStorageController keeps a listener count per storage so
 * several registrations can share one entry, and it raises StorageChanged whenever a storage is
 * added, updated or removed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Calratec.Database.Doodad;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Systems;
using Calratec.PlayerMode.Vehicle;
using Calratec.World;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa.Entities;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.InternalResourceStorage;
using ObteRa.MessageModels.ItemInstances;
using ObteRa.Models;
using ObteRa.ServerServices;
using Microsoft.Xna.Framework;
using Shared.Data.Furniture;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Helpers;

namespace Calratec.GameModels.Controllers
{
    public static class EntityController
    {
        /// <summary>
        /// Holds the newest timestamped movable message per entity during one UpdateEntityInfos
        /// pass. It is cleared at the start of each pass and reused.
        /// </summary>
        private static readonly Dictionary<Guid, EntityInfoTimeStampedMessage> TimestampedMessages = new();
        /// <summary>
        /// Packages queued by QueueUpdateEntitiesInfo that wait for the next UpdateEntityInfos,
        /// which empties this list.
        /// </summary>
        private static readonly List<EntityInfoPackage> Packages = new();
        /// <summary>
        /// Message lists handed back after each UpdateEntityInfos pass. QueueUpdateEntitiesInfo
        /// reuses them so each update does not allocate new lists.
        /// </summary>
        private static readonly Stack<List<EntityInfoMessage2>> EntityInfoPool = new();
        private static readonly Stack<List<ImmovableEntityInfoMessage2>> ImmovableEntityInfoPool = new();
        /// <summary>
        /// Ids seen in updates that have no local entity. They are collected per pass and requested
        /// from the server in one batch.
        /// </summary>
        private static readonly HashSet<Guid> MissingEntitiesReuseList = new();

        /// <summary>
        /// Returns null, and changes no state, when the world differs, the position is too far from
        /// the player, an existing movable entity with this id is being carried, or the doodad
        /// cannot be spawned. Otherwise any existing entity with the same id is replaced.
        /// </summary>
        public static EntityWrapper SpawnEntityBase(Guid baseId, Vector3 position, Guid id, Guid worldId,
            bool initializeController = true, bool skipCalculateState = false)
        {
            if (worldId != GameState.CurrentWorld.Id)
            {
                return null;
            }

            var playerPosition = Globals.Game.Player.Position.ToVector2();
            // The threshold is compared against a squared distance, so no square root is needed.
            // It must stay the square of the intended radius.
            if (Vector2.DistanceSquared(position.ToVector2(), playerPosition) > 1638400f)
            {
                return null;
            }

            if (GameState.Entities.TryGetValue(id, out var existing))
            {
                // A carried movable entity is left in place, and the spawn request is dropped
                // rather than replacing it while it is attached to a carrier.
                if (existing.Mask.HasFlags(Component.Movable) && existing.CarrierId.HasValue)
                {
                    return null;
                }

                ForgetEntity(existing, new EntityRemoveInfo { RemoveType = EntityRemoveType.Replaced });
            }

            var hasStats = false;
            // The entity is created before the id, position and registration are applied, so
            // everything up to the map insert works on an entity that GameState does not yet know.
            var entity = DoodadDatabaseManager.SpawnDoodad(baseId, GameState.EntitySystem, false, false);
            if (entity is null)
            {
                return null;
            }

            entity.Id = id;
            entity.Position = position;
            if (entity.Mask.HasFlags(Component.Collision))
            {
                entity.CollisionInRest = 0;
            }

            // Runs after Position is assigned, so the floor height is computed for the spawn
            // position rather than a default one.
            entity.System.UpdateFloorHeight(entity.Eid);
            if (entity.Mask.HasFlags(Component.Stats))
            {
                entity.Stats.OnLoad();
                hasStats = true;
            }

            if (initializeController && entity.Mask.HasFlags(Component.Controller))
            {
                entity.Controller.EntityInitialize();
                entity.Controller.WorldInitialize();
                entity.Controller.WorldLoad();
            }

            // The entity is registered in both lookups: GameState.Entities and the system's
            // EntityIdMap.
            GameState.Entities[id] = entity;
            GameState.EntitySystem.EntityIdMap[id] = entity;
            // Runs after registration. SpawnEntity passes skipCalculateState so this happens only
            // once, after its auras have been applied.
            if (hasStats && !skipCalculateState)
            {
                SharedEntityAuraManager.CalculateState(entity);
            }

            // The New flag is cleared last, once the entity is fully set up and registered.
            ComponentExtension.RemoveFlag(ref entity.MaskRef, Component.New);
            return entity;
        }

        /// <summary>
        /// Builds an entity from a full server model. The controller setup and stat calculation in
        /// SpawnEntityBase are deferred, so parameters, state and auras are in place before the
        /// controller initializes and before stats are calculated.
        /// </summary>
        public static EntityWrapper SpawnEntity(ServerEntityModel model)
        {
            var entity = SpawnEntityBase(model.BaseId, model.Position, model.Id, model.WorldId, false, true);
            if (entity is null)
            {
                return null;
            }

            entity.Direction = model.Direction;
            entity.Velocity = model.Velocity;
            entity.Health = model.Health;
            entity.MaxHealth = model.MaxHealth;

            if (model.CarriedEntityId is { } carriedEntityId)
            {
                // Carried-id assignment goes through a helper that takes the system and Eid rather
                // than a property on the wrapper.
                CaldemexPlayerDebuggerHelper.Entity_Set_CarriedId(entity.System, entity.Eid, carriedEntityId);
            }

            if (entity.Mask.HasFlags(Component.Movable))
            {
                entity.CarrierId = model.CarrierEntityId;
                entity.IsThrown = model.IsThrown;
                entity.ThrowerId = model.ThrowerId;
                if (model.KillWhenThrowHit)
                {
                    entity.KillWhenThrown = true;
                }

                entity.System.Movable[entity.Eid].ThrownCastSpellArgs = model.ThrownCastSpellArgs;
            }

            if (model.TargetEntityId.HasValue && GameState.Entities.TryGetValue(model.TargetEntityId.Value, out var target))
            {
                entity.TargetOfAggro = target;
            }

            // Order matters here: parameters, frame override, driver and State are set before
            // EntityInitialize, WorldInitialize and WorldLoad, so initialization reads the server
            // values. OnServerSetState then runs after loading to apply the state transition.
            if (entity.Mask.HasFlags(Component.Controller))
            {
                AbstractController controller = entity.Controller;
                if (model.Parameters != null)
                {
                    controller.Parameters.AddOrOverwrite(model.Parameters);
                }

                if (model.FrameOverride is { } frameOverride)
                {
                    entity.Frame = frameOverride;
                    // Frame is also stored as an invariant-culture parameter string, so a
                    // controller reading "override_frame" parses the same format on any locale.
                    controller.Parameters.Set("override_frame", frameOverride.ToString(CultureInfo.InvariantCulture));
                }

                if (model.DriverId is { } driverId)
                {
                    controller.Parameters.Set("vehicle_driver", driverId.ToString());
                }

                if (model.ControllerState.HasValue)
                {
                    controller.State = model.ControllerState.Value;
                }

                controller.EntityInitialize();
                controller.WorldInitialize();
                controller.WorldLoad();
                if (model.ControllerState.HasValue)
                {
                    controller.OnServerSetState(model.ControllerState.Value);
                }
            }
            else if (model.FrameOverride is { } frameOverride)
            {
                entity.Frame = frameOverride;
            }

            // Auras are applied before the state calculation below, so their effects are included.
            foreach (var (auraId, auraState) in model.AuraList)
            {
                AuraManager.TryApplyAuraToEntity(auraId, entity, auraState.CurrentArgs.OwnerEntityId,
                    auraState.CurrentArgs, false, true, false);
            }

            // The state is calculated once here, because SpawnEntityBase was told to skip it. It
            // also runs for entities without Stats when any aura was applied.
            if (entity.Mask.HasFlags(Component.Stats) || model.AuraList.Count > 0)
            {
                SharedEntityAuraManager.CalculateState(entity);
            }

            // Attachment is announced to both sides: the carrier gets OnEntityAttached and the
            // carried entity gets OnAttached. This covers the new entity as the carrier here, and
            // as the carried one below.
            var carriedEntity = entity.CarriedEntity;
            if (carriedEntity is not null)
            {
                if (entity.Mask.HasFlags(Component.Controller))
                {
                    entity.Controller.OnEntityAttached(carriedEntity);
                }

                if (carriedEntity.Mask.HasFlags(Component.Controller))
                {
                    carriedEntity.Controller.OnAttached(entity);
                }
            }

            if (entity.Mask.HasFlags(Component.Movable))
            {
                var carrierEntity = entity.CarrierEntity;
                if (carrierEntity is not null)
                {
                    if (carrierEntity.Mask.HasFlags(Component.Controller))
                    {
                        carrierEntity.Controller.OnEntityAttached(entity);
                    }

                    if (entity.Mask.HasFlags(Component.Controller))
                    {
                        entity.Controller.OnAttached(carrierEntity);
                    }
                }
            }

            return entity;
        }

        /// <summary>
        /// Removes the entity from GameState.Entities and dead reckoning. When calledByEntityRemove
        /// is true, Delete is skipped and the entity is only unregistered. The system's EntityIdMap
        /// is not touched here.
        /// </summary>
        public static void ForgetEntity(EntityWrapper entity, EntityRemoveInfo removeInfo, bool calledByEntityRemove = false)
        {
            GameState.Entities.Remove(entity.Id);
            DeadReckoningSystem.Remove(entity.Id);
            if (!calledByEntityRemove)
            {
                entity.Delete(removeInfo);
            }
        }

        /// <summary>
        /// Applies absolute position, direction and velocity immediately for known entities and
        /// skips unknown ids. The state handler fires only when the server state differs from the
        /// current one, so repeated updates do not re-trigger transitions.
        /// </summary>
        public static void UpdateEntitiesInfo(EntitiesInfoMessage message)
        {
            foreach (var info in message.EntityInformations)
            {
                if (!GameState.Entities.TryGetValue(info.EntityId, out var entity))
                {
                    continue;
                }

                entity.Position = info.Position;
                entity.Direction = info.Direction;
                entity.Velocity = info.Velocity;
                if (info.TargetEntityId.HasValue && GameState.Entities.TryGetValue(info.TargetEntityId.Value, out var target))
                {
                    entity.TargetOfAggro = target;
                }

                if (info.ControllerState.HasValue && entity.Mask.HasFlags(Component.Controller) &&
                    entity.Controller is not null && entity.Controller.State != info.ControllerState.Value)
                {
                    entity.Controller.OnServerSetState(info.ControllerState.Value);
                }
            }
        }

        /// <summary>
        /// Copies the incoming lists into pooled lists rather than keeping them, so the caller may
        /// reuse or clear its own lists after this returns. Nothing is applied until
        /// UpdateEntityInfos runs.
        /// </summary>
        public static void QueueUpdateEntitiesInfo(List<EntityInfoMessage2> entityInfo,
            List<ImmovableEntityInfoMessage2> immovableEntityInfo, TimeSpan updateTime)
        {
            if (!EntityInfoPool.TryPop(out var messages))
            {
                messages = new List<EntityInfoMessage2>(entityInfo);
            }
            else
            {
                messages.Clear();
                messages.AddRange(entityInfo);
            }

            if (!ImmovableEntityInfoPool.TryPop(out var immovableMessages))
            {
                immovableMessages = new List<ImmovableEntityInfoMessage2>(immovableEntityInfo);
            }
            else
            {
                immovableMessages.Clear();
                immovableMessages.AddRange(immovableEntityInfo);
            }

            Packages.Add(new EntityInfoPackage
            {
                ImmovableMessages = immovableMessages,
                Messages = messages,
                Timestamp = updateTime
            });
        }

        /// <summary>
        /// Drains all queued packages in timestamp order. Movable messages are reduced to the
        /// newest one per entity and applied at the end. An immovable message snaps the entity to
        /// its latest queued movable position and stops its motion. Unknown ids are collected and
        /// requested from the server.
        /// </summary>
        public static void UpdateEntityInfos()
        {
            if (Packages.Count == 0)
            {
                return;
            }

            MissingEntitiesReuseList.Clear();
            TimestampedMessages.Clear();
            // Sorting by ascending timestamp makes later packages overwrite earlier entries in
            // TimestampedMessages, so the newest message per entity wins. List.Sort is not stable,
            // so packages with equal timestamps may be processed in either order.
            Packages.Sort((x, y) => Comparer<TimeSpan>.Default.Compare(x.Timestamp, y.Timestamp));

            foreach (var package in Packages)
            {
                foreach (var message in package.Messages)
                {
                    if (!GameState.Entities.TryGetValue(message.EntityId, out var entity))
                    {
                        MissingEntitiesReuseList.Add(message.EntityId);
                        continue;
                    }

                    TimestampedMessages[entity.Id] = new EntityInfoTimeStampedMessage
                    {
                        Message = message,
                        Timestamp = package.Timestamp
                    };

                    // When the state changes, health and direction are set before OnServerSetState
                    // so the handler sees them. Position and velocity are applied later, in the
                    // private UpdateEntitiesInfo.
                    if (message.ControllerState.HasValue && entity.Mask.HasFlags(Component.Controller) &&
                        entity.Controller is not null && entity.Controller.State != message.ControllerState.Value)
                    {
                        entity.Health = message.Health;
                        entity.Direction = message.Direction;
                        entity.Controller.OnServerSetState(message.ControllerState.Value);
                    }
                }

                // Immovable messages in a package are processed after its movable ones. An entity
                // that stopped in this package therefore discards any movable message queued
                // earlier in the pass.
                foreach (var message in package.ImmovableMessages)
                {
                    if (!GameState.Entities.TryGetValue(message.EntityId, out var entity))
                    {
                        MissingEntitiesReuseList.Add(message.EntityId);
                        continue;
                    }

                    // The last queued movable position becomes the final position. Removing the
                    // entry and the dead reckoning values stops the final pass from extrapolating
                    // the entity further.
                    if (TimestampedMessages.TryGetValue(message.EntityId, out var timestamped))
                    {
                        entity.Position = timestamped.Message.Position;
                        DeadReckoningSystem.Values.Remove(message.EntityId);
                        TimestampedMessages.Remove(message.EntityId);
                    }

                    entity.Velocity = Vector3.Zero;
                    entity.Acceleration = Vector3.Zero;
                    if (!message.ControllerState.HasValue)
                    {
                        continue;
                    }

                    entity.Health = message.Health;
                    var vehicleMode = VehicleModeManager.Instance;
                    // Direction is not overwritten for the entity the local player currently
                    // drives in vehicle mode.
                    if (!(vehicleMode.Active && vehicleMode.EntityId == message.EntityId))
                    {
                        entity.Direction = message.Direction;
                    }

                    if (entity.Mask.HasFlags(Component.Controller) && entity.Controller is not null &&
                        entity.Controller.State != message.ControllerState.Value)
                    {
                        entity.Controller.OnServerSetState(message.ControllerState.Value);
                    }
                }
            }

            // Taken before Clear. After the sort it holds the newest timestamp, which stamps the
            // dead reckoning group.
            var lastPackage = Packages[Packages.Count - 1];
            foreach (var package in Packages)
            {
                // The lists go back to the pools. The EntityInfoPackage values keep no other
                // reference once Packages is cleared.
                EntityInfoPool.Push(package.Messages);
                ImmovableEntityInfoPool.Push(package.ImmovableMessages);
            }

            Packages.Clear();
            UpdateEntitiesInfo(TimestampedMessages, lastPackage.Timestamp);
            // Missing entities are requested only when a world is loaded. Otherwise the collected
            // ids are discarded at the next pass.
            if (MissingEntitiesReuseList.Count > 0 && WorldHandler.IsWorldLoaded())
            {
                EntityNetworkSystem.RequestMissingEntities(MissingEntitiesReuseList);
            }
        }

        /// <summary>
        /// Applies the newest message per entity. Bit 0 of Globals.LagSmoothMode selects the mode:
        /// for example 1 or 3 feeds position, velocity and acceleration to DeadReckoningSystem
        /// under a new data group, while 0 or 2 writes them to the entity directly.
        /// </summary>
        private static void UpdateEntitiesInfo(Dictionary<Guid, EntityInfoTimeStampedMessage> entityInfo, TimeSpan updateTime)
        {
            var lagSmoothing = (Globals.LagSmoothMode & 1) == 1;
            if (lagSmoothing)
            {
                DeadReckoningSystem.NewGroupOfData(updateTime);
            }

            foreach (var timestamped in entityInfo.Values)
            {
                var message = timestamped.Message;
                // Entities are looked up again, so an id removed while earlier messages were
                // handled is skipped.
                if (!GameState.Entities.TryGetValue(message.EntityId, out var entity))
                {
                    continue;
                }

                if (lagSmoothing)
                {
                    entity.Direction = message.Direction;
                    entity.Health = message.Health;
                    DeadReckoningSystem.AddData(message.EntityId, message.Position, message.Velocity,
                        message.Acceleration, message.AccelerationScale, entity, timestamped.Timestamp);
                }
                else
                {
                    entity.Position = message.Position;
                    entity.Velocity = message.Velocity;
                    entity.Direction = message.Direction;
                    entity.Acceleration = message.Acceleration;
                    entity.AccelerationScale = message.AccelerationScale;
                    entity.Health = message.Health;
                }
            }
        }

        public static void MoveEntity(Guid entityId, Vector3 position)
        {
            if (GameState.TryGetEntity(entityId, out var entity, nameof(MoveEntity)))
            {
                entity.Position = position;
            }
        }

        public static void CleanUp()
        {
            var entitySystem = GameState.EntitySystem;
            GameState.Entities.Clear();
            EntityNetworkSystem.CleanUp();
            entitySystem.Clear();
            Packages.Clear();
            DeadReckoningSystem.ClearEntityData();
        }

        /// <summary>
        /// Unloads every entity except the player whose 2D position lies inside rect, marking each
        /// removal as Unloaded.
        /// </summary>
        public static void ForgetEntities(EntitySystem system, RectangleF rect)
        {
            foreach (var entity in system.GetEntityWrappers())
            {
                if (object.Equals(entity, Globals.Game.Player))
                {
                    continue;
                }

                if (rect.Contains(entity.Position.ToVector2()))
                {
                    ForgetEntity(entity, new EntityRemoveInfo { RemoveType = EntityRemoveType.Unloaded });
                }
            }
        }

        public static void UpdateEntityHealth(Guid entityId, float health)
        {
            if (!GameState.TryGetEntity(entityId, out var entity, nameof(UpdateEntityHealth)))
            {
                return;
            }

            entity.Health = health;
        }

        public static bool AttractWorldItemEntity(AttractWorldItemInstanceMessage msg)
        {
            return true;
        }

        /// <summary>
        /// Merges the parameters into the controller, then always calls OnServerSetState, even when
        /// the state is unchanged. Entities without the Controller flag are ignored.
        /// </summary>
        public static void UpdateEntityParameters(Guid entityId, Dictionary<string, string> parameters, int state)
        {
            if (!GameState.Entities.TryGetValue(entityId, out var entity))
            {
                return;
            }

            if (!entity.Mask.HasFlags(Component.Controller))
            {
                return;
            }

            entity.Controller.Parameters.AddOrOverwrite(parameters);
            entity.Controller.OnServerSetState(state);
        }

        public static void UpdateEntityParameter(Guid entityId, string key, string value, int? state = null)
        {
            if (!GameState.Entities.TryGetValue(entityId, out var entity))
            {
                return;
            }

            if (!entity.Mask.HasFlags(Component.Controller))
            {
                return;
            }

            entity.Controller.Parameters.Set(key, value);
            // With no state given, the current state is re-sent so the controller can react to the
            // new parameter value.
            entity.Controller.OnServerSetState(state ?? entity.Controller.State);
        }

        public static void UpdateEntityState(Guid entityId, int state)
        {
            if (!GameState.Entities.TryGetValue(entityId, out var entity))
            {
                return;
            }

            if (!entity.Mask.HasFlags(Component.Controller))
            {
                return;
            }

            entity.Controller.OnServerSetState(state);
        }

        /// <summary>
        /// Removes every entity from the system with the FullGameStateSync reason, then empties the
        /// lookup and the pending-removal list so nothing removed here is deleted again at the end
        /// of the frame.
        /// </summary>
        public static void SyncFullGameState(GetFullGameStateResponse model)
        {
            GameState.EntitySystem.RemoveAll(Component.All,
                new EntityRemoveInfo { RemoveType = EntityRemoveType.FullGameStateSync });
            GameState.Entities.Clear();
            GameState.EntitiesToRemoveList.Clear();
        }

        /// <summary>
        /// These forwarders check only that the id is known. A null Controller silently drops the
        /// message, with no mask check.
        /// </summary>
        public static void UpdateEntityControllerMessage(EntitiesControllerMessage msg)
        {
            if (!GameState.Entities.TryGetValue(msg.EntityId, out var entity))
            {
                return;
            }

            entity?.Controller?.ReceiveEntityControllerMessage(msg.Message);
        }

        public static void UpdateEntityVfxMessage(EntityVfxMessage msg)
        {
            if (!GameState.Entities.TryGetValue(msg.EntityId, out var entity))
            {
                return;
            }

            entity?.Controller?.ReceiveEntityVfxMessage(msg.Vfx);
        }

        public static void UpdateEntityAnimationMessage(EntityAnimationMessage msg)
        {
            if (!GameState.Entities.TryGetValue(msg.EntityId, out var entity))
            {
                return;
            }

            entity?.Controller?.ReceiveEntityAnimationMessage(msg.Animation);
        }

        public static void UpdateEntitySignalMessage(EntitySignalMessage msg)
        {
            if (!GameState.Entities.TryGetValue(msg.EntityId, out var entity))
            {
                return;
            }

            entity?.Controller?.ReceiveEntitySignalMessage(msg.Signal);
        }

        public static void HandleUpdateEntityPositionMessage(Guid entityId, Vector3 position)
        {
            if (!GameState.Entities.TryGetValue(entityId, out var entity))
            {
                return;
            }

            entity.Position = position;
        }

        /// <summary>
        /// Deferred removals are deleted with the Removed reason, and the list is emptied for the
        /// next frame.
        /// </summary>
        public static void EndOfFrameCleanup()
        {
            var removeInfo = new EntityRemoveInfo { RemoveType = EntityRemoveType.Removed };
            foreach (var entity in GameState.EntitiesToRemoveList)
            {
                entity.Delete(removeInfo);
            }

            GameState.EntitiesToRemoveList.Clear();
        }

        /// <summary>
        /// One queued network update: pooled movable and immovable lists stamped with their server
        /// update time.
        /// </summary>
        private struct EntityInfoPackage
        {
            public required List<EntityInfoMessage2> Messages;
            public required List<ImmovableEntityInfoMessage2> ImmovableMessages;
            public required TimeSpan Timestamp;

            public override string ToString()
            {
                // Dividing a TimeSpan by a TimeSpan gives a double, so this prints the timestamp
                // measured in elapsed-frame lengths.
                return $"{Timestamp / Globals.GameTime.ElapsedGameTime}";
            }
        }

        private struct EntityInfoTimeStampedMessage
        {
            public required TimeSpan Timestamp;
            public required EntityInfoMessage2 Message;

            public override string ToString()
            {
                var name = GameState.Entities.TryGetValue(Message.EntityId, out var entity)
                    ? entity.Name
                    : Message.EntityId.ToString();
                return $"{Timestamp / Globals.GameTime.ElapsedGameTime} - {name}";
            }
        }
    }

    public static class FurnitureGameStateController
    {
        /// <summary>
        /// Returns the stored amount after the change, never below zero, and returns 0 for unknown
        /// furniture ids. Examples: stored 3 with change -5 stores and returns 0; stored 3 with
        /// change 2 stores 5; not stored with change -2 stores nothing and returns 0; not stored
        /// with change 4 stores and returns 4.
        /// </summary>
        public static int ModifyFurnitureAmount(string furnitureId, int change)
        {
            if (!FurnitureDataBase.DataMap.ContainsKey(furnitureId))
            {
                return 0;
            }

            var furnitureAmounts = PlayerGameState.FurnitureAmounts;
            if (furnitureAmounts.TryGetValue(furnitureId, out var amount))
            {
                var newAmount = amount + change;
                if (newAmount <= 0)
                {
                    furnitureAmounts[furnitureId] = 0;
                    return 0;
                }

                furnitureAmounts[furnitureId] = newAmount;
                return newAmount;
            }

            if (change <= 0)
            {
                return 0;
            }

            furnitureAmounts[furnitureId] = change;

            return change;
        }
    }

    /// <summary>
    /// Event payload for StorageChanged. Storage is null when the storage was removed after its
    /// last listener unregistered.
    /// </summary>
    public class GameStateActiveInternalResourceStorageChangedArgs
    {
        public readonly Guid Id;
        public readonly InternalResourceStorage Storage;

        public GameStateActiveInternalResourceStorageChangedArgs(Guid id, InternalResourceStorage storage)
        {
            this.Id = id;
            this.Storage = storage;
        }
    }

    public static class InternalResourceStorageController
    {
        /// <summary>
        /// Signature for StorageChanged handlers. They receive the storage id and its current
        /// storage, or null when it was removed.
        /// </summary>
        public delegate void GameStateActiveInternalResourceStorageChanged(
            GameStateActiveInternalResourceStorageChangedArgs args);

        public static event GameStateActiveInternalResourceStorageChanged StorageChanged;

        /// <summary>
        /// Does nothing while IgnoreEvents is set. Otherwise each subscriber gets a new args
        /// object.
        /// </summary>
        public static void InvokeStorageChanged(Guid id, InternalResourceStorage storage)
        {
            if (IgnoreEvents)
            {
                return;
            }

            StorageChanged?.Invoke(new GameStateActiveInternalResourceStorageChangedArgs(id, storage));
        }

        public static void InvokeStorageChanged(InternalResourceStorage storage)
        {
            InvokeStorageChanged(storage.Model.Id, storage);
        }


        /// <summary>
        /// Suppresses all StorageChanged notifications while true. The storage state changes
        /// themselves still happen.
        /// </summary>
        public static bool IgnoreEvents = false;

        // This is the amount of windows/lists that listen with this InternalResourceStorage.
        // This matters because there could be multiple different lists that call either
        // RegisterOrUpdateActiveStorage or UnregisterActiveStorage.
        // We remove it when it reaches 0.
        public static readonly Dictionary<Guid, int> ServerListenerAmount = new();

        /// <summary>
        /// Creates the storage or refreshes the existing one from the model, then increments its
        /// listener count and raises StorageChanged. Each call therefore needs a matching
        /// UnregisterActiveStorage, or the entry is never removed.
        /// </summary>
        public static InternalResourceStorage RegisterOrUpdateActiveStorage(InternalResourceStorageModel model,
            Guid? homeBuildingId)
        {
            InternalResourceStorage storage;
            Building building = null;
            if (homeBuildingId != null)
            {
                GameState.TryGetBuilding(homeBuildingId.Value, out building);
                // A missing home building only logs a warning, and the storage goes on with a null
                // building.
                if (building == null)
                {
                    WarningHelper.Warning($"{nameof(RegisterOrUpdateActiveStorage)}: InternalResourceStorage requested home building ID set but we could not find it in the local game state. Storage ID {model.Id} and Building ID {homeBuildingId}");
                }
            }
            
            if (!GameState.ActiveInternalResourceStorages.ContainsKey(model.Id))
            {
                storage = new InternalResourceStorage(model, building);
                GameState.ActiveInternalResourceStorages[model.Id] = storage;
            }
            else
            {
                // An existing storage that had an owner building may not be refreshed without one.
                // That case throws instead of clearing the link.
                if (GameState.ActiveInternalResourceStorages[model.Id].OwnerBuilding != null && building == null)
                {
                    throw new Toolkit.IxbelioDevelopmentException("We lost the building but didn't lose the resource storage");
                }
                GameState.ActiveInternalResourceStorages[model.Id].UpdateFromModelAndBuilding(model, building);
                storage = GameState.ActiveInternalResourceStorages[model.Id];
            }

            IncrementListenerAmount(storage.Model.Id);
            InvokeStorageChanged(storage);
            return storage;
        }

        /// <summary>
        /// Creates the counter at zero when absent, so the first registration yields 1.
        /// </summary>
        public static void IncrementListenerAmount(Guid storageId)
        {
            ServerListenerAmount.TryAdd(storageId, 0);
            ServerListenerAmount[storageId]++;
        }

        /// <summary>
        /// Never leaves a negative count. Going below zero logs a warning and resets the count to
        /// 0, which UnregisterActiveStorage then treats as the last listener.
        /// </summary>
        private static void DecreaseListenerAmount(Guid storageId)
        {
            ServerListenerAmount.TryAdd(storageId, 0);
            ServerListenerAmount[storageId]--;

            if (ServerListenerAmount[storageId] < 0)
            {
                WarningHelper.Warning($"{nameof(InternalResourceStorageController)}: Server listener amount for storage ID {storageId} went to less than 0");
                ServerListenerAmount[storageId] = 0;
            }
        }

        /// <summary>
        /// Applies all updates first and raises StorageChanged afterwards, so listeners see every
        /// storage already updated. A storage updated twice in the batch is announced twice, and
        /// unknown ids are skipped.
        /// </summary>
        public static void UpdateActiveStorages(IEnumerable<UpdateInternalResourceStorageChangedMessage> updates)
        {
            var updatedStorages = new List<InternalResourceStorage>();
            foreach (var update in updates)
            {
                var updated = UpdateActiveStorage(update, false);
                if (updated != null)
                    updatedStorages.Add(updated);
            }

            foreach (var storage in updatedStorages)
            {
                InvokeStorageChanged(storage);
            }
        }
        
        /// <summary>
        /// Amounts from the message overwrite the stored values per resource key. Keys not in the
        /// message keep their values. Maximums are updated only when the message carries them.
        /// </summary>
        public static InternalResourceStorage UpdateActiveStorage(UpdateInternalResourceStorageChangedMessage update, bool sendInvokeStorageChanged)
        {
            if (!GameState.ActiveInternalResourceStorages.TryGetValue(update.StorageId, out var storage))
            {
                WarningHelper.Warning($"Couldn't find InternalResourceStorage with ID {update.StorageId}");
                return null;
            }

            foreach (var (resourceId, resourceAmount) in update.ResourceAmountsUpdates)
            {
                storage.Model.ResourceAmounts[resourceId] = resourceAmount;
            }

            if (update.MaximumResourceAmountsUpdates != null)
            {
                // The update requires that the local storage already has a maximum table. It is
                // never created here.
                if (storage.Model.MaximumResourceAmounts == null)
                    throw new Toolkit.IxbelioDevelopmentException("We received an update for MaximumResourceAmountsUpdates but the storage in the local GameState does not have a MaximumResourceAmounts defined.");
                
                foreach (var (resourceId, maximumResourceAmount) in update.MaximumResourceAmountsUpdates)
                {
                    storage.Model.MaximumResourceAmounts[resourceId] = maximumResourceAmount;
                }
            }

            if (sendInvokeStorageChanged)
                InvokeStorageChanged(storage);

            return storage;
        }

        /// <summary>
        /// Removes the storage and announces null only when the count reaches zero. The counter
        /// entry itself stays in ServerListenerAmount at 0.
        /// </summary>
        public static void UnregisterActiveStorage(Guid id)
        {
            DecreaseListenerAmount(id);
            if (ServerListenerAmount[id] == 0)
            {
                GameState.ActiveInternalResourceStorages.Remove(id);
                InvokeStorageChanged(id, null);
            }
        }



        /// <summary>
        /// Drops the storage and its listener count without raising StorageChanged.
        /// </summary>
        public static void SyncStorageRemoved(Guid id)
        {
            GameState.ActiveInternalResourceStorages.Remove(id);
            ServerListenerAmount.Remove(id);
        }

        /// <summary>
        /// Empties all storages and counts without notifying listeners, so a later registration
        /// starts again from a count of 1.
        /// </summary>
        public static void SyncFullGameState()
        {
            GameState.ActiveInternalResourceStorages.Clear();
            ServerListenerAmount.Clear();
        }
    }
}
