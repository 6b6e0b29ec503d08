using DorleZa.Shared.Helpers;
using ObteRa.Entities;
using ObteRa.Models.Worlds;
using ObteRa.Models;
using Shared.Entity;
using Shared.Helpers;

namespace ObteRa.ServerControllers;

/// <summary>
/// The game state's entities: their records in the state, in their world and, in the outside
/// world, in the chunk they stand on, and their simulation. Nothing is sent to the players from
/// here (EntityServerManager does that).
/// </summary>
public static class EntitySController
{
    /// <summary>
    /// Adds the entity to the game state and to its world's simulation. Null, with a warning,
    /// when its world is unknown or its id is taken.
    /// </summary>
    public static ServerEntityModel? SpawnEntity(SpawnEntityArgs args)
    {
        if (!ServerGameState.Worlds.TryGetValue(args.WorldId, out var world))
        {
            ServerWarningHelper.Warning($"Could not spawn entity {args.BaseId}: world {args.WorldId} not found.");
            return null;
        }

        if (ServerGameState.Entities.ContainsKey(args.Id))
        {
            ServerWarningHelper.Warning($"Could not spawn entity {args.BaseId}: id {args.Id} is taken.");
            return null;
        }

        if (args.DynamicSpawn)
        {
            args.AddParameter("temporary_spawn", "true");
        }

        if (args.InventoryId is { } inventoryId)
        {
            args.AddParameter("inventory_id", inventoryId.ToString());
        }

        if (args.RaidId is { } raidId)
        {
            args.AddParameter("raid_id", raidId.ToString());
        }

        var model = new ServerEntityModel
        {
            Id = args.Id,
            BaseId = args.BaseId,
            WorldId = args.WorldId,
            EntityType = args.EntityType,
            Position = args.Position,
            Velocity = args.Velocity,
            Direction = args.Direction,
            Parameters = args.Parameters,
            ControllerState = args.State,
            FrameOverride = args.FrameOverride,
            MapUniqueId = args.MapUniqueId,
            MaxHealth = args.MaxHealth ?? 0,
            Health = args.MaxHealth ?? 0,
        };

        ServerGameState.Entities[model.Id] = model;
        world.Entities[model.Id] = model;
        if (IsChunked(model))
        {
            GetEntityChunk(model).Entities.Add(model);
        }

        if (ServerEntitySystemManager.TryAddEntity(model) && args.Leader is { } leader)
        {
            model.EntityWrapper!.LeaderId = leader;
        }

        return model;
    }

    /// <summary>
    /// Takes the entity out of the game state, its world, its chunk and its simulation. False
    /// when there is no such entity.
    /// </summary>
    public static bool RemoveEntity(Guid id, EntityRemoveInfo removeInfo)
    {
        if (!ServerGameState.Entities.Remove(id, out var model))
        {
            return false;
        }

        if (ServerGameState.Worlds.TryGetValue(model.WorldId, out var world))
        {
            world.Entities.Remove(id);
        }

        if (IsChunked(model))
        {
            GetEntityChunk(model).Entities.Remove(model);
        }

        ServerEntitySystemManager.RemoveEntity(model, removeInfo);
        return true;
    }

    public static void RemoveAllEntitiesInWorld(WorldModel world, EntityRemoveInfo removeInfo)
    {
        foreach (Guid id in world.Entities.Keys.ToList())
        {
            RemoveEntity(id, removeInfo);
        }
    }

    /// <summary>
    /// Removes the entities that the world's map placed, and keeps those the players added.
    /// </summary>
    public static void RemoveAllEditorPlacedEntitiesInWorld(WorldModel world, EntityRemoveInfo removeInfo)
    {
        foreach (ServerEntityModel entity in world.Entities.Values.Where(entity => entity.MapUniqueId != 0).ToList())
        {
            RemoveEntity(entity.Id, removeInfo);
        }
    }

    /// <summary>
    /// Moves the entity's record, and from chunk to chunk in the outside world.
    /// </summary>
    public static void MoveEntity(ServerEntityModel entity, Vector3 position)
    {
        if (!IsChunked(entity))
        {
            entity.Position = position;
            return;
        }

        Point from = ServerRunState.ServerChunkedWorld.WorldToChunkPosition(entity.Position.ToVector2());
        Point to = ServerRunState.ServerChunkedWorld.WorldToChunkPosition(position.ToVector2());
        entity.Position = position;
        if (from != to)
        {
            ServerRunState.ServerChunkedWorld.GetWorldChunk(from).Entities.Remove(entity);
            ServerRunState.ServerChunkedWorld.GetWorldChunk(to).Entities.Add(entity);
        }
    }

    public static ref ServerWorldChunk GetEntityChunk(ServerEntityModel entity)
    {
        return ref ServerRunState.ServerChunkedWorld.GetWorldChunk(ServerRunState.ServerChunkedWorld.WorldToChunkPosition(entity.Position.ToVector2()));
    }

    /// <summary>
    /// After a game state is loaded, its entities are simulated again, world by world.
    /// </summary>
    public static void OnWorldGameStateLoaded()
    {
        foreach (ServerEntityModel entity in ServerGameState.Entities.Values)
        {
            ServerEntitySystemManager.TryAddEntity(entity);
        }

        foreach (Guid worldId in ServerGameState.Worlds.Keys)
        {
            ServerEntitySystemManager.InitializeCollisions(worldId);
        }
    }

    private static bool IsChunked(ServerEntityModel entity)
    {
        return ServerRunState.OutsideWorld != null && entity.WorldId == ServerRunState.OutsideWorld.Id;
    }
}
