using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization;
using ObteRa.Entities.Bridge;
using ObteRa.MessageModels.Entities;
using ObteRa.Models;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using ObteRa.ServerServices;
using ObteRa.SimulationModels;
using ObteRa.SyncStrategies;
using ObteRa.World;
using Shared.Combat.Projectiles;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Entity;

namespace ObteRa.Entities;

/// <summary>
/// The server's simulation of the entities: one entity system (with its projectiles) per world,
/// in which each entity of the game state that has a template runs with its server controller;
/// in the outside world, as on a client, only the players and the entities on the chunks that a
/// player has loaded (the others stay records until one does). Each update steps every world,
/// copies where the entities went back into the game state and tells the players that have them
/// loaded those that move and those that stopped or changed ("ei").
/// </summary>
public static class ServerEntitySystemManager
{
    public static readonly Dictionary<Guid, (EntitySystem System, ProjectileSystem ProjectileSystem)> WorldIdToSystemMap = new();

    /// <summary>
    /// The chunks of the outside world that some player has loaded.
    /// </summary>
    private static HashSet<Point> _activeChunks = new();


    public static (EntitySystem System, ProjectileSystem ProjectileSystem) GetOrCreateSystems(Guid worldId)
    {
        if (!WorldIdToSystemMap.TryGetValue(worldId, out var systems))
        {
            var system = new EntitySystem(4096) { WorldId = worldId, Bridge = ServerEntitySystemBridge.Instance };
            system.WorldHandler = new ServerWorldHandlerBridge(system);
            systems = (system, new ProjectileSystem { WorldId = worldId, WorldHandler = system.WorldHandler, SpellManager = ServerSpellManagerBridge.Instance });
            WorldIdToSystemMap[worldId] = systems;
        }

        return systems;
    }

    /// <summary>
    /// Puts the entity into its world's simulation, copied from the template of its base and set
    /// as the game state has it. False, and the entity stays a record only, when its base has no
    /// template, it stands on a chunk of the outside world that no player has loaded, or the world
    /// is full.
    /// </summary>
    public static bool TryAddEntity(ServerEntityModel model)
    {
        if (!IsSimulated(model) || !ServerEntityDataManager.EntitySystems.TryGetValue(model.BaseId, out var template) || template.Mask[0] == Component.None)
        {
            return false;
        }

        EntitySystem system = GetOrCreateSystems(model.WorldId).System;
        EntityWrapper? entity = system.NewEntityWrapper();
        if (entity == null)
        {
            ServerWarningHelper.Warning($"The entity system of world {model.WorldId} is full; entity {model.Id} is not simulated.");
            return false;
        }

        EntityCopyHelper.DeepCopyEntity(template, 0, system, entity.Eid, false, false, CandideReflection.Instance);
        entity.Id = model.Id;
        if (model.EntityType == EntityType.Player)
        {
            // A player's body, which the controllers tell by its flag, as on its client.
            entity.MaskRef.SetFlag(Component.Player);
        }

        entity.Position = model.Position;
        entity.Velocity = model.Velocity;
        entity.Direction = model.Direction;
        system.EntityIdMap[model.Id] = entity;
        model.EntityWrapper = entity;
        if (entity.Mask.HasFlags(Component.Health))
        {
            if (model.MaxHealth <= 0)
            {
                model.MaxHealth = entity.MaxHealth;
                model.Health = entity.MaxHealth;
            }

            entity.MaxHealth = model.MaxHealth;
            entity.Health = model.Health;
        }

        // As the client's spawn does, the stats are made from their base values before the
        // controller reads them, and the entity's state (a player's equipment and auras) is worked
        // out.
        if (entity.Mask.HasFlags(Component.Stats))
        {
            entity.Stats.OnLoad();
            SharedEntityAuraManager.CalculateState(entity);
        }

        if (entity.Mask.HasFlags(Component.Controller))
        {
            AbstractController controller = entity.Controller;
            if (model.Parameters != null)
            {
                controller.Parameters.AddOrOverwrite(model.Parameters);
            }

            if (model.ControllerState.HasValue)
            {
                controller.State = model.ControllerState.Value;
            }

            // As a world's update does, the controller starts with its world's building (an
            // exterior's pit and stacks read it), and the building being updated is put back.
            BuildingSimulationModel? updating = ServerTempState.CurrentlyUpdatingBuilding;
            ServerTempState.CurrentlyUpdatingBuilding = BuildingOf(model.WorldId);
            controller.EntityInitialize();
            if (system.Initialized)
            {
                controller.WorldInitialize();
                controller.WorldLoad();
            }

            ServerTempState.CurrentlyUpdatingBuilding = updating;
        }

        return true;
    }

    /// <summary>
    /// Takes the entity out of its world's simulation (its record stays as the caller leaves it).
    /// </summary>
    public static void RemoveEntity(ServerEntityModel model, EntityRemoveInfo removeInfo)
    {
        EntityWrapper? entity = model.EntityWrapper;
        model.EntityWrapper = null;
        if (entity == null || entity.Removed)
        {
            return;
        }

        entity.System.RemoveEntity(entity.Eid, removeInfo);
    }

    /// <summary>
    /// Once a world's entities are all in, its collisions are set up and its controllers loaded.
    /// </summary>
    public static void InitializeCollisions(Guid worldId)
    {
        EntitySystem system = GetOrCreateSystems(worldId).System;
        if (!system.Initialized)
        {
            system.WorldLoad();
        }
    }

    /// <summary>
    /// A game state is about to be loaded: the worlds of the last one are simulated no more.
    /// </summary>
    public static void BeforeWorldGameStateLoaded()
    {
        foreach (var (system, projectileSystem) in WorldIdToSystemMap.Values)
        {
            system.Clear();
            projectileSystem.RemoveAll();
        }

        WorldIdToSystemMap.Clear();
        _activeChunks.Clear();
    }

    public static void UpdateEntityParameter(EntityWrapper entity, string key, string value, SyncStrategy syncStrategy, bool updateController)
    {
        EntityServerManager.UpdateEntityParameter(entity.Id, key, value, syncStrategy, updateController);
    }

    /// <summary>
    /// Steps every world's entities and projectiles, copies their motion into the game state and
    /// tells it to the players.
    /// </summary>
    public static void Update(GameTime gameTime)
    {
        UpdateActiveChunks();
        foreach (var (worldId, (system, projectileSystem)) in WorldIdToSystemMap.ToArray())
        {
            if (!ServerGameState.Worlds.TryGetValue(worldId, out var world))
            {
                continue;
            }

            ServerTempState.CurrentlyUpdatingWorldId = worldId;
            ServerTempState.CurrentlyUpdatingWorldModel = world;
            ServerTempState.CurrentlyUpdatingBuilding = BuildingOf(worldId);
            system.UpdateAll(gameTime);
            projectileSystem.ApplyUpdateSystems(gameTime);

            var moving = new List<EntityInfoMessage2>();
            var still = new List<(Vector3, ImmovableEntityInfoMessage2)>();
            foreach (EntityWrapper entity in system.GetEntityWrappers())
            {
                if (ServerGameState.Entities.TryGetValue(entity.Id, out var model) && model.EntityType != EntityType.Player)
                {
                    int? state = entity.Mask.HasFlags(Component.Controller) ? entity.Controller.State : null;
                    float health = entity.Mask.HasFlags(Component.Health) ? entity.Health : model.Health;
                    if (entity.Velocity != Vector3.Zero)
                    {
                        moving.Add(new EntityInfoMessage2
                        {
                            EntityId = entity.Id, Position = entity.Position, Velocity = entity.Velocity, Acceleration = entity.Acceleration,
                            AccelerationScale = entity.AccelerationScale, Direction = entity.Direction, Health = health, ControllerState = state,
                        });
                    }
                    else if (model.Velocity != Vector3.Zero || model.Direction != entity.Direction || model.Health != health || model.ControllerState != state)
                    {
                        still.Add((entity.Position, new ImmovableEntityInfoMessage2 { EntityId = entity.Id, Direction = entity.Direction, Health = health, ControllerState = state }));
                    }

                    EntitySController.MoveEntity(model, entity.Position);
                    model.Velocity = entity.Velocity;
                    model.Direction = entity.Direction;
                    model.Health = health;
                    if (state.HasValue)
                    {
                        model.ControllerState = state;
                    }

                    if (!IsSimulated(model))
                    {
                        RemoveEntity(model, new EntityRemoveInfo { RemoveType = EntityRemoveType.RemoveFromSimulation });
                    }
                }
            }

            EntityServerService.SendEntitiesInformation(worldId, moving, still);
        }

        ServerEntitySystemBridge.RemoveKilled();
    }

    /// <summary>
    /// The building whose world (its exterior or interior) it is, or null.
    /// </summary>
    private static BuildingSimulationModel? BuildingOf(Guid worldId)
    {
        return ServerGameState.Worlds.TryGetValue(worldId, out var world) && world.BuildingId is { } buildingId
            && ServerGameState.Buildings.TryGetValue(buildingId, out var building) ? building : null;
    }

    private static bool IsSimulated(ServerEntityModel model)
    {
        return model.EntityType == EntityType.Player || model.WorldId != ServerRunState.OutsideWorld?.Id
            || _activeChunks.Contains(ServerRunState.ServerChunkedWorld.WorldToChunkPosition(model.Position.ToVector2()));
    }

    /// <summary>
    /// The chunks around each player in the outside world that it has loaded
    /// (PlayerServerService.HasLoaded) are active; the entities of those that were not come into
    /// the simulation.
    /// </summary>
    private static void UpdateActiveChunks()
    {
        if (ServerRunState.OutsideWorld is not { } outside)
        {
            return;
        }

        ServerChunkedWorld world = ServerRunState.ServerChunkedWorld;
        Vector2 chunkPixels = (world.ChunkSize * world.TileSize).ToVector2();
        HashSet<Point> wasActive = _activeChunks;
        _activeChunks = new HashSet<Point>();
        foreach (ServerJoinedPlayerModel player in PlayerServerService.JoinedPlayers.Values)
        {
            if (player.EntityId is not { } entityId || !ServerGameState.Entities.TryGetValue(entityId, out var body) || body.WorldId != outside.Id)
            {
                continue;
            }

            Point center = world.WorldToChunkPosition(body.Position.ToVector2());
            Point reach = new Point(player.ViewArea.X / world.ChunkSize.X / 2 + 2, player.ViewArea.Y / world.ChunkSize.Y / 2 + 2);
            for (int x = Math.Max(0, center.X - reach.X); x <= Math.Min(world.ChunkCount.X - 1, center.X + reach.X); x++)
            {
                for (int y = Math.Max(0, center.Y - reach.Y); y <= Math.Min(world.ChunkCount.Y - 1, center.Y + reach.Y); y++)
                {
                    if (PlayerServerService.HasLoaded(player, new RectangleF(new Vector2(x, y) * chunkPixels, chunkPixels), outside.Id))
                    {
                        _activeChunks.Add(new Point(x, y));
                    }
                }
            }
        }

        foreach (Point chunk in _activeChunks.Where(chunk => !wasActive.Contains(chunk)))
        {
            foreach (ServerEntityModel entity in world.GetWorldChunk(chunk).Entities.Where(entity => entity.EntityWrapper == null).ToArray())
            {
                TryAddEntity(entity);
            }
        }
    }
}
