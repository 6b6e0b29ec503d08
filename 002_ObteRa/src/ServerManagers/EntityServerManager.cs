using DorleZa.Shared.Helpers;
using ObteRa.Entities;
using ObteRa.MessageModels.Entities;
using ObteRa.ServerControllers;
using ObteRa.Server;
using ObteRa.SyncStrategies;
using Shared.Entity.Components;
using Shared.Entity;
using Shared;

namespace ObteRa.ServerManagers;

/// <summary>
/// Changes to the entities of the game state that the players are told of: each goes through
/// EntitySController (the state and the simulation) and then out to the players who have the
/// entity's place loaded.
/// </summary>
public static class EntityServerManager
{
    public static ServerEntityModel? SpawnEntity(SpawnEntityArgs args)
    {
        ServerEntityModel? model = EntitySController.SpawnEntity(args);
        if (model != null)
        {
            Send("spawn-entity", model, model.Position, model.WorldId, SyncStrategy.SendToAll);
        }

        return model;
    }

    /// <summary>
    /// Spawns each requested entity, with a new id, and tells the players of them at once.
    /// </summary>
    public static void SpawnEntities(RequestSpawnEntityMessage[] messages, Guid worldId)
    {
        var spawned = new List<ServerEntityModel>(messages.Length);
        foreach (RequestSpawnEntityMessage message in messages)
        {
            ServerEntityModel? model = EntitySController.SpawnEntity(new SpawnEntityArgs
            {
                Id = Guid.NewGuid(),
                BaseId = message.EntityBaseId,
                WorldId = worldId,
                Position = message.Position,
                Velocity = message.Velocity,
                Direction = message.Direction,
                Parameters = message.Parameters,
            });
            if (model != null)
            {
                spawned.Add(model);
            }
        }

        foreach (ServerEntityModel model in spawned)
        {
            Send("spawn-entity", model, model.Position, worldId, SyncStrategy.SendToAll);
        }
    }

    public static void RemoveEntity(Guid entityId, EntityRemoveInfo removeInfo)
    {
        if (!ServerGameState.Entities.TryGetValue(entityId, out var model) || !EntitySController.RemoveEntity(entityId, removeInfo))
        {
            return;
        }

        Send("remove-entity", new RemoveEntityMessage { EntityId = entityId, EntityRemoveInfo = removeInfo }, model.Position, model.WorldId, SyncStrategy.SendToAll);
    }

    public static void UpdateEntityState(Guid entityId, int state)
    {
        if (!ServerGameState.Entities.TryGetValue(entityId, out var model))
        {
            return;
        }

        model.ControllerState = state;
        if (model.EntityWrapper is { Removed: false } entity && entity.Mask.HasFlags(Component.Controller))
        {
            entity.Controller.State = state;
        }

        Send("update-entity-state", new UpdateEntityStateMessage { EntityId = entityId, State = state }, model.Position, model.WorldId, SyncStrategy.SendToAll);
    }

    /// <summary>
    /// Sets a parameter of the entity, in its record and, with updateController, on its server
    /// controller too, and tells the players.
    /// </summary>
    public static void UpdateEntityParameter(Guid entityId, string key, string value, SyncStrategy syncStrategy, bool updateController)
    {
        if (!ServerGameState.Entities.TryGetValue(entityId, out var model))
        {
            return;
        }

        model.Parameters ??= new Dictionary<string, string>();
        model.Parameters[key] = value;
        if (updateController && model.EntityWrapper is { Removed: false } entity && entity.Mask.HasFlags(Component.Controller))
        {
            entity.Controller.Parameters.Set(key, value);
        }

        Send("update-entity-parameter", new UpdateEntityParameterMessage { EntityId = entityId, Key = key, Value = value, State = model.ControllerState ?? -1 },
            model.Position, model.WorldId, syncStrategy);
    }

    public static void UpdateEntityParameters(ServerEntityModel model, Dictionary<string, string> parameters, SyncStrategy syncStrategy)
    {
        model.Parameters ??= new Dictionary<string, string>();
        foreach (var (key, value) in parameters)
        {
            model.Parameters[key] = value;
        }

        Send("update-entity-parameters", new UpdateEntityParametersMessage { EntityId = model.Id, Parameters = parameters, State = model.ControllerState ?? -1 },
            model.Position, model.WorldId, syncStrategy);
    }

    /// <summary>
    /// Puts the entity somewhere else in its world.
    /// </summary>
    public static void MoveEntity(Guid entityId, Vector3 position, Guid worldId)
    {
        if (!ServerGameState.Entities.TryGetValue(entityId, out var model) || model.WorldId != worldId)
        {
            return;
        }

        EntitySController.MoveEntity(model, position);
        if (model.EntityWrapper is { Removed: false } entity)
        {
            entity.Position = position;
        }

        Send("entity-position", new UpdateEntityPositionMessage { EntityId = entityId, Position = position }, position, worldId, SyncStrategy.SendToAll);
    }

    /// <summary>
    /// Spawns the entity at the start and throws it, in an arc that takes it to the target.
    /// False when it could not be spawned or is not simulated.
    /// </summary>
    public static bool ThrowNewEntity(Guid baseId, EntityWrapper thrower, Vector3 start, Vector3 target, Guid worldId)
    {
        ServerEntityModel? model = SpawnEntity(new SpawnEntityArgs
        {
            Id = Guid.NewGuid(),
            BaseId = baseId,
            WorldId = worldId,
            Position = start,
            Direction = (target.ToVector2() - start.ToVector2()).ToFloatDirection(),
        });
        if (model?.EntityWrapper is not { } entity)
        {
            return false;
        }

        // Thrown at 45 degrees: with the start h above the target and d away from it, the flight
        // takes t = sqrt(2 (h + d) / g), and the speed is d / t both along and up.
        Vector2 offset = target.ToVector2() - start.ToVector2();
        float distance = offset.Length();
        float gravity = SharedGlobals.Gravity * (entity.GravityScale == 0 ? 1 : entity.GravityScale);
        float time = MathF.Sqrt(2 * MathF.Max(start.Z - target.Z + distance, 1f) / gravity);
        Vector2 along = distance > 0 ? offset / time : Vector2.Zero;
        var velocity = new Vector3(along, distance / time);
        SharedEntitySystemController.Throw(thrower, thrower.Id, entity, start, velocity, null!, false);
        model.Velocity = velocity;
        model.IsThrown = true;
        model.ThrowerId = thrower.Id;
        return true;
    }

    /// <summary>
    /// Removes every entity but the players' (a debugging tool, before the world is made anew).
    /// </summary>
    public static void Debug_RemoveAllEntities()
    {
        var removeInfo = new EntityRemoveInfo { RemoveType = EntityRemoveType.Removed };
        foreach (ServerEntityModel entity in ServerGameState.Entities.Values.Where(entity => entity.EntityType != EntityType.Player).ToList())
        {
            RemoveEntity(entity.Id, removeInfo);
        }
    }

    private static void Send(string key, object message, Vector3 position, Guid worldId, SyncStrategy syncStrategy)
    {
        BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks(key, message, position.ToVector2(), syncStrategy, worldId);
    }
}
