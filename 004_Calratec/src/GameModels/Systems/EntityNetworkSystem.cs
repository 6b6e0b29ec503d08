/*
 * Keeps the client's set of entities in line with the server while a world is loaded. Update
 * drives three timers. Every 11 seconds in exterior mode it asks the server which entities are in
 * the loaded chunks, forgets local ones the server no longer lists, and queues unknown ids. Every
 * 5 seconds it forgets non-player entities outside loaded chunks, and once a second it requests
 * the queued ids and spawns what comes back. MissingEntitiesIds is the queue shared by the chunk
 * check, RequestMissingEntities and the fetch.
 */
using System.Collections.Concurrent;
using Calratec.Entities.PlayerState;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Services;
using Calratec.Multiplayer;
using Calratec.Multiplayer.Models;
using Calratec.Multiplayer.Network;
using Calratec.World;
using DorleZa.Shared.Helpers;
using ObteRa.Entities;
using ObteRa.MessageModels.Chunks;
using ObteRa.MessageModels.Entities;
using Microsoft.Xna.Framework;
using Shared.Entity;

namespace Calratec.GameModels.Systems;

public static class EntityNetworkSystem
{
    /// <summary>
    /// Interval in seconds between sends of entity state by UpdateEntityInfo.
    /// </summary>
    public static readonly float EntityInfoTime = 0.2f; 
    public static readonly float CheckChunksTime = 11f; 
    public static readonly float CleanupTime = 5f; 
    public static readonly float MissingEntitiesCheckTime = 1f; 
    
    public static float EntityInfoTimer = 0f; 
    public static float CheckChunksTimer;  
    public static float CleanupTimer;
    public static float MissingEntitiesCheckTimer;

    /// <summary>
    /// Ids the server reported that are not yet in GameState.Entities; an id leaves only when it
    /// appears locally or CleanUp runs, so fetches repeat each second until then.
    /// </summary>
    private static readonly HashSet<Guid> MissingEntitiesIds = new();

    /// <summary>
    /// Scratch set reused by the chunk-entities callback to hold the server's id list.
    /// </summary>
    private static readonly HashSet<Guid> ReuseIdLookup = new();

    public static void Update(float dt)
    {
        if (!WorldHandler.IsWorldLoaded())
        {
            return;
        }
        
        UpdateCheckChunks(dt); 
        UpdateCleanup(dt);
        UpdateGetMissingEntities(dt);
    }
    
    public static void CleanUp()
    {
        MissingEntitiesIds.Clear();
    }

    private static void UpdateCleanup(float dt)
    {
        CleanupTimer += dt;

        if (CleanupTimer < CleanupTime)
        {
            return;
        }

        // Resets the timer to zero and drops any overshoot; this happens before the mode checks,
        // so the interval also elapses outside exterior mode.
        CleanupTimer -= CleanupTimer;

        if (WorldHandler.Mode != WorldHandler.WorldMode.Exterior)
        {
            return;
        }

        if (ExteriorWorldHandler.World == null)
        {
            return;
        }

        Vector2 playerChunkPosition = Globals.Game.Player.Position2;

        foreach (EntityWrapper entity in GameState.Entities.Values)
        {
            if (PlayerHelper.IsLocalPlayer(entity))
            {
                continue;
            }

            if (PlayerHelper.IsOtherPlayer(entity))
            {
                continue;
            }

            // Only entities in a chunk whose state is not Loaded are forgotten; the local player
            // and other players are always kept.
            if (ExteriorWorldHandler.World.WorldPositionToChunk(entity.Position2).State == WorldChunkState.Loaded)
            {
                continue;
            }

            EntityController.ForgetEntity(entity, new EntityRemoveInfo
            {
                RemoveType = EntityRemoveType.Chunk
            });
        }
    }

    private static void UpdateEntityInfo(float dt)
    {
        EntityInfoTimer += dt;

        if (EntityInfoTimer < EntityInfoTime)
        {
            return;
        }
        
        // Subtracting the interval keeps the overshoot, so sends stay on a steady 0.2 s cadence.
        EntityInfoTimer -= EntityInfoTime;

        EntityService.SendEntitiesInfo(GetEntitiesInfo());
    }

    private static void UpdateCheckChunks(float dt)
    {
        ChunkedWorld? world = ExteriorWorldHandler.World;
        
        if (WorldHandler.Mode != WorldHandler.WorldMode.Exterior || world == null)
        {
            // Leaving exterior mode restarts the 11 s wait from zero.
            CheckChunksTimer = 0;
            return;
        }
        
        CheckChunksTimer += dt;
        
        if (CheckChunksTimer < CheckChunksTime)
        {
            return;
        }

        CheckChunksTimer -= CheckChunksTime;

        List<Point> chunks = new List<Point>();

        foreach (WorldChunk chunk in world.LoadedChunks)
        {
            chunks.Add(chunk.Position);
        }

        NetworkManager.Get<GetChunkEntitiesResponse>("get-chunk-entities", new GetChunkEntitiesRequest
        {
            Chunks = chunks.ToArray()
        }, (message) =>
        {
            // Runs when the server answers, using the world and chunk list captured when the
            // request was sent.
            List<Guid> missingEntities = new List<Guid>();
            
            ReuseIdLookup.Clear();
            
            foreach (Guid entityId in message.Entities)
            {
                ReuseIdLookup.Add(entityId);

                if (GameState.Entities.ContainsKey(entityId))
                {
                    continue;
                }
                
                missingEntities.Add(entityId);
            }
            
            foreach ((Guid id, EntityWrapper entity) in GameState.Entities)
            {
                if (entity.Id == default)
                {
                    continue;
                }

                // Entities the server still lists in these chunks are kept.
                if (ReuseIdLookup.Contains(id))
                {
                    continue;
                }
                
                // Entities driven by a PlayerAnimationController are never forgotten here.
                if (entity.Controller is PlayerAnimationController)
                {
                    continue;
                }

                bool found = false;

                Point entityChunkPosition = world.WorldToChunkPosition(entity.Position2);
                
                foreach (Point serverChunkToCheck in chunks)
                {
                    if (entityChunkPosition != serverChunkToCheck)
                    {
                        continue;
                    }

                    found = true;
                    break;
                }

                // A local entity is forgotten only if its chunk was one of those asked about, so
                // entities outside the queried chunks are left alone.
                if (found)
                {
                    EntityController.ForgetEntity(entity, new EntityRemoveInfo
                    {
                        RemoveType = EntityRemoveType.Chunk
                    });
                }
            }
            
            if (missingEntities.Count > 0)
            {
                RequestMissingEntities(missingEntities);
            }
        }, 1f);
    }
    
    private static void UpdateGetMissingEntities(float dt)
    {
        if (!WorldHandler.IsWorldLoaded())
        {
            return;
        }
        
        // The timer keeps running while nothing is queued, so the first id queued after a quiet
        // spell is fetched on the next call.
        MissingEntitiesCheckTimer += dt;
        
        if (MissingEntitiesIds.Count == 0)
        {
            return;
        }
        
        if (MissingEntitiesCheckTimer < MissingEntitiesCheckTime)
        {
            return;
        }

        MissingEntitiesCheckTimer = 0f;
        
        // Drops ids that have arrived by other means before asking the server.
        MissingEntitiesIds.RemoveWhere(GameState.Entities.ContainsKey);

        if (MissingEntitiesIds.Count == 0)
        {
            return;
        }
        
        NetworkManager.Get<GetEntitiesResponse>("get-entities", 
            new GetEntitiesRequest
            {
                EntityIds = MissingEntitiesIds.ToArray()
            },
            OnGetEntitiesResponse, 1f);
    }

    private static void OnGetEntitiesResponse(GetEntitiesResponse missingEntitiesMessage)
    {
        foreach (ServerEntityModel missingEntity in missingEntitiesMessage.Entities)
        {
            // Responses may name entities from another world or ones spawned meanwhile, and both
            // are skipped.
            if (missingEntity.WorldId != GameState.CurrentWorld.Id)
            {
                continue;
            }
            
            if (GameState.Entities.ContainsKey(missingEntity.Id))
            {
                continue;
            }
            
            EntityController.SpawnEntity(missingEntity);
        }
    }

    private static EntitiesInfoMessage GetEntitiesInfo()
    {
        List<EntityInfoMessage> entityInfos = new List<EntityInfoMessage>();

        foreach ((Guid id, EntityWrapper entity) in GameState.Entities)
        {
            if (entity.Immovable)
            {
                continue;
            }

            // Entities that are a player's character are left out of the report.
            bool hasCharacter = false;
            
            foreach (ClientPlayerCharacter playerCharacter in GameState.PlayerCharacters.Values)
            {
                if (playerCharacter.Character.EntityId == id)
                {
                    hasCharacter = true;
                    break;
                }
            }

            if (hasCharacter)
            {
                continue;
            }
            
            EntityInfoMessage information = new EntityInfoMessage
            {
                EntityId = id,
                Position = entity.Position,
                Direction = entity.Direction,
                Velocity = entity.Velocity,
                TargetEntityId = entity.TargetOfAggro?.Id,
                ControllerState = entity.Controller?.State,
            };
            
            // Marks the entity that the local player is carrying.
            if (Globals.Game.Player.CarriedId == entity.Id)
            {
                information.Owned = true;
            }
            
            entityInfos.Add(information);
        }

        return new EntitiesInfoMessage
        {
            EntityInformations = entityInfos.ToArray()
        };
    }

    public static void RequestMissingEntities(IReadOnlyCollection<Guid> missingEntities)
    {
        if (!WorldHandler.IsWorldLoaded())
        {
            return;
        }

        // The set union ignores ids that are already queued, and nothing is queued while no world
        // is loaded.
        MissingEntitiesIds.UnionWith(missingEntities);
    }
}
