using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization;
using ObteRa.Entities.Bridge;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;
using ObteRa.World;
using Shared.Combat.Projectiles;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Entity;

namespace ObteRa.Entities;

/// <summary>
/// The server's simulation of the entities: one entity system (with its projectiles) per world,
/// in which each entity of the game state that has a template runs with its server controller.
/// Each update steps every world and copies where the entities went back into the game state.
/// </summary>
public static class ServerEntitySystemManager
{
    public static readonly Dictionary<Guid, (EntitySystem System, ProjectileSystem ProjectileSystem)> WorldIdToSystemMap = new();


    public static (EntitySystem System, ProjectileSystem ProjectileSystem) GetOrCreateSystems(Guid worldId)
    {
        if (!WorldIdToSystemMap.TryGetValue(worldId, out var systems))
        {
            var system = new EntitySystem { WorldId = worldId, Bridge = ServerEntitySystemBridge.Instance };
            system.WorldHandler = new ServerWorldHandlerBridge(system);
            systems = (system, new ProjectileSystem { WorldId = worldId, WorldHandler = system.WorldHandler, SpellManager = ServerSpellManagerBridge.Instance });
            WorldIdToSystemMap[worldId] = systems;
        }

        return systems;
    }

    /// <summary>
    /// Puts the entity into its world's simulation, copied from the template of its base and set
    /// as the game state has it. False, and the entity stays a record only, when its base has no
    /// template or the world is full.
    /// </summary>
    public static bool TryAddEntity(ServerEntityModel model)
    {
        if (!ServerEntityDataManager.EntitySystems.TryGetValue(model.BaseId, out var template) || template.Mask[0] == Component.None)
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

            controller.EntityInitialize();
            if (system.Initialized)
            {
                controller.WorldInitialize();
                controller.WorldLoad();
            }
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
    }

    public static void UpdateEntityParameter(EntityWrapper entity, string key, string value, SyncStrategy syncStrategy, bool updateController)
    {
        EntityServerManager.UpdateEntityParameter(entity.Id, key, value, syncStrategy, updateController);
    }

    /// <summary>
    /// Steps every world's entities and projectiles, and copies their motion into the game state.
    /// </summary>
    public static void Update(GameTime gameTime)
    {
        foreach (var (worldId, (system, projectileSystem)) in WorldIdToSystemMap.ToArray())
        {
            if (!ServerGameState.Worlds.TryGetValue(worldId, out var world))
            {
                continue;
            }

            ServerTempState.CurrentlyUpdatingWorldId = worldId;
            ServerTempState.CurrentlyUpdatingWorldModel = world;
            ServerTempState.CurrentlyUpdatingBuilding = world.BuildingId is { } buildingId && ServerGameState.Buildings.TryGetValue(buildingId, out var building) ? building : null;
            system.UpdateAll(gameTime);
            projectileSystem.ApplyUpdateSystems(gameTime);

            foreach (EntityWrapper entity in system.GetEntityWrappers())
            {
                if (ServerGameState.Entities.TryGetValue(entity.Id, out var model) && model.EntityType != EntityType.Player)
                {
                    EntitySController.MoveEntity(model, entity.Position);
                    model.Velocity = entity.Velocity;
                    model.Direction = entity.Direction;
                    if (entity.Mask.HasFlags(Component.Health))
                    {
                        model.Health = entity.Health;
                    }

                    if (entity.Mask.HasFlags(Component.Controller))
                    {
                        model.ControllerState = entity.Controller.State;
                    }
                }
            }
        }
    }
}
