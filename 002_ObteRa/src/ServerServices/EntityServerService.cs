/*
 * Connects the server's entity state to the network in both directions. The Send methods wrap
 * entity changes (spawns, removals, health, parameters, positions, damage, animations) into named
 * messages. Each is sent to the players whose loaded chunks cover a point or area in a given
 * world, under a SyncStrategy that may skip a peer. The OnReceive handlers are bound to event-bus
 * names. They look entities up in ServerGameState.Entities, drop requests that name unknown
 * entities, and pass the work to EntityServerManager and related systems. Request-style handlers
 * answer through SendGetResponseMessage or SendGetResponseError.
 */
using ObteRa.Entities;
using ObteRa.Entities.ControllerSets.Chest;
using ObteRa.Entities.Serialization;
using ObteRa.EventBus;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Constructions;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.Entities.Carrier;
using ObteRa.MessageModels.Entities.Movable;
using ObteRa.Models.Quests.EventModels;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using ObteRa.ServerSystems;
using ObteRa.Server;
using ObteRa.Server.Network;
using ObteRa.SyncStrategies;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Shared.Combat;
using Shared.Models.Entities;
using Shared.Models.Items;

namespace ObteRa.ServerServices
{
    public static class EntityServerService
    {
        /// <summary>
        /// The position and world decide which players receive the removal: only those whose loaded
        /// chunks cover that point in that world.
        /// </summary>
        public static void Send_RemoveEntity(RemoveEntityMessage msg, Vector2 position, Guid worldId)
        {
            BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("remove-entity", msg, position, SyncStrategy.SendToAll, worldId);
        }

        /// <summary>
        /// A batch removal is sent once with a single position, so players are chosen by that one
        /// point even if the entities are spread out.
        /// </summary>
        public static void Send_RemoveEntities(RemoveEntitiesMessage msg, Vector2 position, Guid worldId)
        {
            BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("remove-entities", msg, position, SyncStrategy.SendToAll, worldId);
        }

        public static void Send_SpawnEntity(ServerEntityModel msg)
        {
            // The position and world are read from the spawned model itself, so the caller needs
            // to set both before sending.
            BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("spawn-entity", msg, msg.Position.ToVector2(), SyncStrategy.SendToAll, msg.WorldId);
        }

        public static void Send_ConstructionSpawnEntity(ConstructionSpawnEntityMessage msg)
        {
            // Players are chosen by the position and world of the wrapped model.
            BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("construction-spawn-entity", msg,
                msg.Model.Position.ToVector2(), SyncStrategy.SendToAll, msg.Model.WorldId);
        }

        public static void SendEntitiesInformation(EntitiesInfoMessage msg)
        {
            // Returning on an empty batch also keeps the code below from indexing element 0.
            if (msg.EntityInformations.Length == 0)
                return;
            
            // The area starts as a zero-size rectangle at the first position, and each Include
            // widens it; for positions (2,3) and (5,1) it ends up spanning x 2..5 and y 1..3.
            RectangleF area = new RectangleF(msg.EntityInformations[0].Position.ToVector2(), Vector2.Zero);
            for (int i = 0; i < msg.EntityInformations.Length; i++)
            {
                area.Include(msg.EntityInformations[i].Position.ToVector2());
            }

            // The world comes from the first entity's server model, so a batch whose first entity
            // is unknown is not sent at all, even if the other entities exist.
            if (!ServerGameState.Entities.TryGetValue(msg.EntityInformations[0].EntityId, out var firstEntity))
                return;

            BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("entities-info", msg, area, SyncStrategy.SendToAll, firstEntity.WorldId);
        }

        public static void SendEntitiesControllerMessage(EntityWrapper sourceEntity, object message)
        {
            // The message carries the source entity's id, and it is routed by that entity's
            // current position and the world of its system.
            SendEntitiesControllerMessage(new EntitiesControllerMessage()
            {
                EntityId = sourceEntity.Id,
                Message = message
            }, sourceEntity.Position2, sourceEntity.System.WorldId);
        }

        public static void SendEntitiesControllerMessage(EntitiesControllerMessage msg, Vector2 pos, Guid worldId)
        {
            // The tag "ecm" is the same one handled by OnReceive_EntityControllerMessage at the
            // bottom of this class.
            BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("ecm", msg, pos, SyncStrategy.SendToAll, worldId);
        }
        public static void SendEntityVfxMessage(EntityVfxMessage msg, Vector2 pos, Guid worldId)
        {
            BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("efx", msg, pos, SyncStrategy.SendToAll, worldId);
        }
        
        public static void SendEntityAnimationMessage(EntityAnimationMessage msg, Vector2 pos, Guid worldId)
        {
            BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("animation", msg, pos, SyncStrategy.SendToAll, worldId);
        }
        
        public static void SendEntitySignalMessage(EntitySignalMessage msg, Vector2 pos, Guid worldId)
        {
            BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("signal", msg, pos, SyncStrategy.SendToAll, worldId);
        }

        /// <summary>
        /// Tells each player the moving and the changed still entities of the world that it has loaded.
        /// </summary>
        public static void SendEntitiesInformation(Guid worldId, List<EntityInfoMessage2> entityInfo, List<(Vector3 Position, ImmovableEntityInfoMessage2 Info)> immovableEntityInfo)
        {
            // Filtering runs once per joined player, so the cost grows with players times
            // entities, and each player gets only the entries inside its own loaded area.
            foreach (ServerJoinedPlayerModel player in PlayerServerService.JoinedPlayers.Values)
            {
                // Each position is tested as a point-sized rectangle against what the player has
                // loaded in this world.
                var moving = entityInfo.Where(info => PlayerServerService.HasLoaded(player, new RectangleF(info.Position.ToVector2()), worldId)).ToList();
                var still = immovableEntityInfo.Where(info => PlayerServerService.HasLoaded(player, new RectangleF(info.Position.ToVector2()), worldId)).Select(info => info.Info).ToList();
                // Players with nothing in view get no packet at all, not an empty one.
                if (moving.Count > 0 || still.Count > 0)
                {
                    SendEntitiesInformation(moving, still, player.Peer);
                }
            }
        }

        public static void SendEntitiesInformation(List<EntityInfoMessage2> entityInfo, List<ImmovableEntityInfoMessage2> immovableEntityInfo, ConnectedPeer peer)
        {
            // This bypasses SendHostMessageToPlayersWithLoadedChunks and serializes by hand for
            // one peer, using the server's shared pre-serialization and serialization streams.
            var baseServer = BaseServer.Instance;
            var stream = baseServer.PreSerializationBinaryWriter;
            // The shared stream is rewound so this write overwrites whatever the previous message
            // left, instead of appending to it.
            baseServer.PreSerializationStream.Position = 0;
            // The current total game time is written with the entity data.
            EntityInfoSerializer.Write(stream, entityInfo, immovableEntityInfo, BaseServer.Instance.GameTime.TotalGameTime);

            // The same 7 passed here is passed again to SendMessage; the returned flag decides
            // whether the send is reliable.
            var isReliable = baseServer.WritePreserializationToFinalSerialization("ei", 7);
            // GetBuffer returns the whole backing array, so the stream's Position is passed as the
            // real byte count to send.
            baseServer.SendMessage(baseServer.SerializationStream.GetBuffer(), (int)baseServer.SerializationStream.Position, peer, isReliable, 7);
            BaseServer.LogStat("ei", baseServer.SerializationStream.Position);
        }

        public static void SendUpdateEntityHealth(ServerEntityModel entity)
        {
            // Only the health value and the id are sent, and players are chosen by the entity's
            // position and world.
            BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("update-entity-health",
                new UpdateEntityHealthMessage()
                {
                    Health = entity.Health,
                    EntityId = entity.Id,
                }, entity.Position.ToVector2(), SyncStrategy.SendToAll, entity.WorldId);
        }

        public static void Send_UpdateEntityParameters(UpdateEntityParametersMessage msg, Vector2 position, Guid worldId, SyncStrategy syncStrategy)
        {
            // Unlike the spawn and remove senders, these update senders take the SyncStrategy from
            // the caller, so a caller can skip a peer such as the one that made the change.
            BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("update-entity-parameters", msg, position, syncStrategy, worldId);
        }

        public static void Send_UpdateEntityParameter(UpdateEntityParameterMessage msg, Vector2 position, Guid worldId, SyncStrategy syncStrategy)
        {
            BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("update-entity-parameter", msg, position, syncStrategy, worldId);
        }
        
        public static void Send_UpdateEntityState(UpdateEntityStateMessage msg, Vector2 position, Guid worldId, SyncStrategy syncStrategy)
        {
            BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("update-entity-state", msg, position, syncStrategy, worldId);
        }

        public static void Send_SpawnEntities(List<ServerEntityModel> entities, Guid worldId, SyncStrategy syncStrategy)
        {
            // An empty list sends nothing and keeps entities[0] below from throwing.
            if (entities.Count == 0)
                return;

            var msg = new SpawnEntitiesMessage
            {
                Entities = entities.ToArray()
            };

            // As in SendEntitiesInformation, the area grows from a zero-size rectangle at the
            // first entity to cover every entity's position, and that area chooses the receiving
            // players.
            RectangleF area = new RectangleF(entities[0].Position.ToVector2(), Vector2.Zero);
            foreach (var entity in entities)
            {
                area.Include(entity.Position.ToVector2());
            }

            BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("spawn-entities", msg, area, syncStrategy, worldId);
        }
        
        public static void Send_DealDamage(DealDamageMessage message, Vector2 position, Guid worldId, SyncStrategy syncStrategy)
        {
            // Damage flagged DoNotShareDamage is never broadcast from here.
            if (message.DoNotShareDamage)
                return;
            
            BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("entity-deal-damage", message, position, syncStrategy, worldId);
        }
        
        public static void Send_UpdateEntityPosition(Guid entityId, Vector3 position, Guid worldId, SyncStrategy syncStrategy)
        {
            var msg = new UpdateEntityPositionMessage
            {
                Position = position,
                EntityId = entityId
            };
            // The full 3D position goes in the message, but only its 2D part chooses which players
            // receive it.
            BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("entity-position", msg, position.ToVector2(), syncStrategy, worldId);
        }
        
        [EventBus("request-spawn-entity", true)]
        public static void OnReceive_RequestSpawnEntity(RequestSpawnEntityMessage msg, EventBusArgs args)
        {
            // Handled only when cheats are enabled in the server config; otherwise the request is
            // dropped without a reply.
            if (!ServerGameState.Config.CheatsEnabled)
                return;

            // A loot chest comes with what its biome's chest drop table gives, as the server's own do.
            if (msg.EntityBaseId == EntityIds.LootChestMinor)
            {
                // Missing parameters become an empty set, and the chest is always spawned as the
                // Minor type in the Castle style, whatever the message asks for beyond position,
                // world and parameters.
                ServerHiddenTreasureController.SpawnChestFromEntity(msg.Position, msg.WorldId, new Parameters(msg.Parameters ?? []),
                    ServerChestController.LootableChestType.Minor, ChestStyle.Castle);
                return;
            }
            
            // Every other base id is spawned with a fresh Guid created on the server, whatever id
            // the sender had.
            EntityServerManager.SpawnEntity(new SpawnEntityArgs()
            {
                Position = msg.Position,
                Direction = msg.Direction,
                BaseId = msg.EntityBaseId,
                Id = Guid.NewGuid(),
                Velocity = msg.Velocity,
                WorldId = msg.WorldId,
                Parameters = msg.Parameters,
            });
        }

        [EventBus("cheat-spawn-entities-wave", true)]
        public static void OnReceive_CheatSpawnEntitiesWave(int msg, EventBusArgs args)
        {
            // Also gated on the cheats setting; the int payload is not used.
            if (!ServerGameState.Config.CheatsEnabled)
                return;

            EntitySpawnServerSystem.SpawnWave();
        }

        [EventBus("request-dynamic-spawn-entity", true)]
        public static void OnReceive_RequestDynamicSpawnEntity(RequestDynamicSpawnEntityMessage msg, EventBusArgs args)
        {
            // Gated on the cheats setting, like the other spawn cheats.
            if (!ServerGameState.Config.CheatsEnabled)
                return;

            EntitySpawnServerSystem.DynamicSpawnEntity(msg);
        }

        [EventBus("request-spawn-entities", true)]
        public static void OnReceive_RequestSpawnEntities(RequestSpawnEntitiesMessage msg, EventBusArgs args)
        {
            // No cheats check is made here; the batch is spawned in the world named by the
            // message.
            EntityServerManager.SpawnEntities(msg.Messages, msg.WorldId);
        }

        [EventBus("request-remove-entity", true)]
        public static void OnReceive_RequestRemoveEntity(RemoveEntityMessage message, EventBusArgs args)
        {
            // The remove info from the message is passed through, so the sender decides how the
            // removal is described.
            EntityServerManager.RemoveEntity(message.EntityId, message.EntityRemoveInfo);
        }
        
        [EventBus("request-remove-entity-silent", true)]
        public static void OnReceive_RequestSilentRemoveEntity(Guid id, EventBusArgs args)
        {
            // Goes through EntitySController instead of EntityServerManager, and always uses
            // RemoveType Removed.
            EntitySController.RemoveEntity(id, new EntityRemoveInfo()
            {
                RemoveType = EntityRemoveType.Removed,
            });
        }

        [EventBus("entity-deal-damage", true)]
        public static void OnReceive_DealDamage(DealDamageMessage message, EventBusArgs args)
        {
            // The sending peer is skipped when the damage is passed on, since that peer already
            // has it.
            EntityServerManager.DamageEntity(message, args, SyncStrategy.SkipPeer(args.Peer.Id));
        }
        
        [EventBus("droptable-entity-die-and-drop-goods", true)]
        public static void OnReceive_EntityDieAndDropGoods(EntityDieAndDropGoodsMessage message, EventBusArgs args)
        {
            // Removal, drops, owner and any override drop location all come straight from the
            // message.
            EntityServerManager.RemoveAndDropGoods(message.EntityId, message.DroppedGoods, message.EntityRemoveInfo, message.OwningPlayerId, message.OverrideDropLocation);
        }
        
        [EventBus("entity-die-and-spawn-entities", true)]
        public static void OnReceive_EntityDieAndSpawnEntities(EntityDieAndSpawnEntitiesMessage message, EventBusArgs args)
        {
            // The entity is looked up first so its world and base id are in hand for the steps
            // below; unknown ids do nothing.
            if(!ServerGameState.Entities.TryGetValue(message.EntityId, out var entity))
                return;
            
            // The new entities are spawned in the dying entity's world before it is removed.
            EntityServerManager.SpawnEntities(message.SpawnEntitiesMessage.Messages, entity.WorldId);
            EntityServerManager.RemoveEntity(message.EntityId, message.EntityRemoveInfo);

            // The kill event names no killer (both killer ids are Guid.Empty) and always reports a
            // melee weapon.
            OnEntityKilledEvent.Send(message.EntityId, entity.BaseId, Guid.Empty, Guid.Empty, WeaponTypeEnum.Melee);
        }
        
         [EventBus("entity-die-and-spawn-world-items", true)]
        public static void OnReceive_EntityDieAndSpawnWorldItems(EntityDieAndSpawnWorldItemsMessage message, EventBusArgs args)
        {
            // The sending peer must map to a known player; otherwise nothing happens. Item1 of the
            // result supplies the killer's character entity id below.
            if(PlayerServerService.GetPlayerInfoFromPeerId(args.Peer.Id) is not {} item)
                return;
            
            if(!ServerGameState.Entities.TryGetValue(message.EntityId, out var entity))
                return;
            
            // Items are created in the world named by the message, not the entity's world, and
            // belong to the owner player named there.
            ItemInstanceServerManager.CreateItemInstancesAndWorldItems(message.Args, message.WorldId, message.OwnerPlayerId);
            EntityServerManager.RemoveEntity(message.EntityId, message.EntityRemoveInfo);

            // The kill is credited to the sending player's character, with the player base entity
            // id as the killer's base id.
            OnEntityKilledEvent.Send(message.EntityId, entity.BaseId, item.Item1.Character.EntityId, EntityIds.PlayerBaseEntityGuid, WeaponTypeEnum.Melee);
        }
        
        [EventBus("entity-set-exclusive-parameter-value-and-spawn-entities", true)]
        public static void OnReceive_SetExclusiveParameterValueAndSpawnEntities(SetExclusiveEntityParameterValueAndSpawnEntitiesMessage message, EventBusArgs args)
        {
            if(!ServerGameState.Entities.TryGetValue(message.EntityId, out var entity))
                return;

            // A parameter that already holds the requested value ends the handler, so the spawns
            // happen only when the value changes; a second request for the same key and value
            // spawns nothing.
            if (entity.Parameters != null)
            {
                if(entity.Parameters.ContainsKey(message.ParameterName) && entity.Parameters[message.ParameterName] == message.ParameterValue)
                    return;
                
                // The value is written straight into the model's dictionary, and no parameter
                // update message is sent from here.
                entity.Parameters[message.ParameterName] = message.ParameterValue;
            }
            else
            {
                // An entity with no parameter dictionary gets a new one holding just this pair.
                entity.Parameters = new Dictionary<string, string>()
                {
                    { message.ParameterName, message.ParameterValue }
                };
            }
            
            // Spawning takes place in the entity's own world.
            EntityServerManager.SpawnEntities(message.SpawnEntitiesMessage.Messages, entity.WorldId);
        }
        
        [EventBus("update-entity-parameter", true)]
        public static void OnReceive_UpdateEntityParameter(UpdateEntityParameterMessage message, EventBusArgs args)
        {
            // The final false is passed through to EntityServerManager, and the sending peer is
            // skipped when the change is shared.
            EntityServerManager.UpdateEntityParameter(message.EntityId, message.Key, message.Value, SyncStrategy.SkipPeer(args.Peer.Id), false);
        }
        
        [EventBus("get-world-entities", true)]
        public static void OnReceive_GetWorldEntities(GetWorldEntitiesMessage message, EventBusArgs args)
        {
            GetWorldEntitiesResponse response;
            // An unknown world id gets an empty entity array, not an error response.
            if(ServerGameState.Worlds.TryGetValue(message.WorldId, out var world))
            {
                response = new GetWorldEntitiesResponse()
                {
                    Entities = world.Entities.Values.ToArray(),
                };
            }
            else
            {
                response = new GetWorldEntitiesResponse()
                {
                    Entities = Array.Empty<ServerEntityModel>(),
                };
            }

            BaseServer.Instance.SendGetResponseMessage(args, response);
        }
        
        [EventBus("get-entities", true)]
        public static void OnReceive_GetEntities(GetEntitiesRequest message, EventBusArgs args)
        {
            List<ServerEntityModel> entities = new List<ServerEntityModel>();
            // Unknown ids are skipped silently, so the response can be shorter than the request;
            // the found entities keep the order of the requested ids.
            foreach (var id in message.EntityIds)
            {
                if (ServerGameState.Entities.TryGetValue(id, out var entity))
                {
                    entities.Add(entity);
                }
            }
            
            var response = new GetEntitiesResponse()
            {
                Entities = entities.ToArray(),
            };

            BaseServer.Instance.SendGetResponseMessage(args, response);
        }
        
        [EventBus("set-bucket-content", true)]
        public static void OnReceive_GetSetBucketContent(GetSetBucketContentRequest msg, EventBusArgs args)
        {
            // Every failure in this handler answers with error code 1, so the caller cannot tell
            // which check failed.
            if (!ServerGameState.Entities.TryGetValue(msg.EntityId, out var entity))
            {
                BaseServer.Instance.SendGetResponseError(args, 1);
                return;
            }
            
            // The content type is parsed case-insensitively, so "water" and "Water" name the same
            // enum value.
            if (!msg.Parameters.TryGetValue("bucket_content_type", out var bucketContentTypeRaw) || 
                !Enum.TryParse(bucketContentTypeRaw, true, out BucketEntityHelperShared.BucketContentType bucketContentType))
            {
                BaseServer.Instance.SendGetResponseError(args, 1);
                return;
            }
            
            if (!msg.Parameters.TryGetValue("bucket_content_resource_id", out var bucketContentResourceId))
            {
                BaseServer.Instance.SendGetResponseError(args, 1);
                return;
            }
            
            // The amount has to parse as an int; a missing or non-numeric value fails the request.
            if (!msg.Parameters.TryGetValue("bucket_content_amount", out var bucketContentAmountRaw) || 
                !int.TryParse(bucketContentAmountRaw, out var bucketContentAmount))
            {
                BaseServer.Instance.SendGetResponseError(args, 1);
                return;
            }
            
            // The error is sent when EntityServerManager returns false.
            if (!EntityServerManager.SetBucketContent(entity, bucketContentType, bucketContentResourceId, bucketContentAmount))
            {
                BaseServer.Instance.SendGetResponseError(args, 1);
                return;
            }

            // Success is told by an empty response.
            var response = new GetSetBucketContentResponse();
            
            BaseServer.Instance.SendGetResponseMessage(args, response);
        }
        
        [EventBus("set-knockback", true)]
        public static void OnReceive_SetKnockback(SetKnockbackMessage message)
        {
            // Unlike the other handlers, this one takes no EventBusArgs, and entities without a
            // live wrapper are ignored.
            if(!ServerGameState.Entities.TryGetValue(message.EntityId, out var entity))
                return;
            
            if(entity.EntityWrapper == null)
                return;
            
            // The position is set first so the knockback starts from where the sender placed the
            // entity.
            entity.EntityWrapper.Position = message.KnockbackPosition;
            SharedCombatHandler.SetKnockback(entity.EntityWrapper, message.KnockbackVelocity, message.Duration);
        }

        [EventBus("try-attach", true)]
        public static void OnReceive_GetTryAttach(AttachEntityRequest msg, EventBusArgs args)
        {
            // Unknown carrier or target ids end the handler without any response.
            if (!ServerGameState.Entities.TryGetValue(msg.CarrierEntityId, out var carrierEntity))
                return;
            if (!ServerGameState.Entities.TryGetValue(msg.TargetEntityId, out var targetEntity))
                return;

            // On success the reply is an empty response; the current player is skipped when the
            // attach is shared.
            if (EntityServerManager.TryAttach(carrierEntity, targetEntity, msg.AttachPriority, SyncStrategy.SkipCurrentPlayer()))
            {
                BaseServer.Instance.SendGetResponseMessage(args, new AttachEntityResponse());
                return;
            }

            // When the attach fails because the target is already carried by a known entity, the
            // reply is a corrected request naming that carrier and its own attach priority.
            if (targetEntity.CarrierEntityId.HasValue && ServerGameState.TryGetServerEntity(targetEntity.CarrierEntityId.Value, out var targetEntityCarrier))
            {
                BaseServer.Instance.SendGetResponseMessage(args, new AttachEntityResponse()
                {
                    CorrectedRequest = new AttachEntityRequest()
                    {
                        AttachPriority = targetEntityCarrier.CarriedAttachPriority,
                        CarrierEntityId = targetEntityCarrier.Id,
                        TargetEntityId = targetEntity.Id,
                    }
                });
                return;
            }

            // Otherwise, if the carrier already carries a known entity, the corrected request
            // points the carrier at that entity instead.
            if (carrierEntity.CarriedEntityId.HasValue && ServerGameState.TryGetServerEntity(carrierEntity.CarriedEntityId.Value, out var carrierEntityCarried))
            {
                ServerWarningHelper.Warning("I don't know if this should actually be called. Basically the carrier had its target corrected to a new entity. /Alex");
                BaseServer.Instance.SendGetResponseMessage(args, new AttachEntityResponse()
                {
                    CorrectedRequest = new AttachEntityRequest()
                    {
                        AttachPriority = carrierEntity.CarriedAttachPriority,
                        CarrierEntityId = carrierEntity.Id,
                        TargetEntityId = carrierEntityCarried.Id,
                    }
                });
                return;
            }
            
            // Error code 1 is sent only when neither correction applies.
            BaseServer.Instance.SendGetResponseError(args, 1);
        }

        [EventBus("entity-detach", true)]
        public static void OnReceive_Detach(DetachEntityMessage msg, EventBusArgs args)
        {
            if (!ServerGameState.Entities.TryGetValue(msg.CarrierEntityId, out var carrierEntity))
                return;

            // The position to drop at comes from the message, and the current player is skipped
            // when the detach is shared.
            EntityServerManager.Detach(carrierEntity, msg.DetachPosition, SyncStrategy.SkipCurrentPlayer());
        }
        
        [EventBus("entity-throw", true)]
        public static void OnReceive_Throw(ThrowEntityMessage msg, EventBusArgs args)
        {
            ServerEntityModel throwerEntity = null;
            // A thrower is optional: with no id the thrower stays null and the throw goes ahead,
            // but an id that is given and unknown cancels the throw.
            if (msg.ThrowerEntityId.HasValue && !ServerGameState.Entities.TryGetValue(msg.ThrowerEntityId.Value, out throwerEntity))
                return;
            
            if (!ServerGameState.Entities.TryGetValue(msg.TargetEntityId, out var targetEntity))
                return;

            // The whole throw (start, velocity, spell args, kill-on-hit flag) is taken from the
            // message.
            EntityServerManager.ThrowSnapshot(throwerEntity, targetEntity, msg.ThrowStartPosition, msg.Velocity, msg.CastSpellArgs, msg.KillWhenThrownHit, SyncStrategy.SkipCurrentPlayer());
        }
        
        [EventBus("entity-catapult", true)]
        public static void OnReceive_Catapult(CatapultEntityMessage msg, EventBusArgs args)
        {
            ServerEntityModel throwerEntity = null;
            // Same rule as throws: a missing thrower id means null, an unknown one cancels.
            if (msg.ThrowerEntityId.HasValue && !ServerGameState.Entities.TryGetValue(msg.ThrowerEntityId.Value, out throwerEntity))
                return;
            
            if (!ServerGameState.Entities.TryGetValue(msg.TargetEntityId, out var targetEntity))
                return;

            // The same snapshot data as a throw is passed, without the kill-on-hit flag.
            EntityServerManager.CatapultSnapshot(throwerEntity, targetEntity, msg.ThrowStartPosition, msg.Velocity, msg.CastSpellArgs, SyncStrategy.SkipCurrentPlayer());
        }
        
        [EventBus("entity-interact", true)]
        public static void OnReceive_EntityInteract(EntityInteractMessage msg, EventBusArgs args)
        {
            // The interacting player comes from ServerGlobals.CurrentPlayer, not from the peer in
            // args.
            EntityServerManager.EntityInteract(msg.InteractedEntityId, msg.InteractedWorldId, ServerGlobals.CurrentPlayer);
        }
        
        /// <summary>
        /// A player's shield blocked the entity's hit: the entity's controller answers.
        /// </summary>
        [EventBus("shield-block")]
        public static void OnReceive_ShieldBlock(ShieldBlockMessage msg)
        {
            // All four checks must hold: the blocked entity is known, its wrapper exists and is
            // not removed, it has a Controller component, and the blocking entity is known with a
            // wrapper.
            if (ServerGameState.Entities.TryGetValue(msg.BlockedEntityId, out var blocked) && blocked.EntityWrapper is { Removed: false } blockedEntity
                && blockedEntity.Mask.HasFlags(Component.Controller)
                && ServerGameState.Entities.TryGetValue(msg.BlockingEntityId, out var blocking) && blocking.EntityWrapper is { } blockingEntity)
            {
                blockedEntity.Controller.OnBlockedByShield(blockingEntity);
            }
        }

        [EventBus("ecm", true)]
        public static void OnReceive_EntityControllerMessage(EntitiesControllerMessage msg, EventBusArgs args)
        {
            // The whole message goes to EntityServerManager, which handles it by the entity id it
            // carries.
            EntityServerManager.HandleEntityControllerMessage(msg);
        }
    }
}
