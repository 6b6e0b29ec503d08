using DorleZa.Shared.Helpers;
using ObteRa.Entities;
using ObteRa.Entities.Controllers;
using ObteRa.MessageModels.Entities;
using ObteRa.ServerControllers;
using ObteRa.Server;
using ObteRa.SyncStrategies;
using Shared.Entity.Components;
using Shared.Entity;
using Shared;
using Shared.Combat;
using Shared.Data;
using Shared.Helpers;
using Shared.Models.DropTables;
using Shared.Models.Items;
using ObteRa.EventBus;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Entities.Carrier;
using ObteRa.MessageModels.Entities.Movable;
using ObteRa.Models.Quests.EventModels;
using ObteRa.ServerServices;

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

    /// <summary>
    /// Sets parameters of the entity, in its record and on its server controller, which takes them
    /// as the clients' controllers do (OnServerSetState: a kart its steering), and tells the players.
    /// </summary>
    public static void UpdateEntityParameters(ServerEntityModel model, Dictionary<string, string> parameters, SyncStrategy syncStrategy)
    {
        model.Parameters ??= new Dictionary<string, string>();
        foreach (var (key, value) in parameters)
        {
            model.Parameters[key] = value;
        }

        if (model.EntityWrapper is { Removed: false } entity && entity.Mask.HasFlags(Component.Controller))
        {
            foreach (var (key, value) in parameters)
            {
                entity.Controller.Parameters.Set(key, value);
            }

            entity.Controller.OnServerSetState(entity.Controller.State);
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

        Vector3 velocity = ThrowVelocity(entity, start, target);
        SharedEntitySystemController.Throw(thrower, thrower.Id, entity, start, velocity, null!, false);
        model.Velocity = velocity;
        model.IsThrown = true;
        model.ThrowerId = thrower.Id;
        return true;
    }

    /// <summary>
    /// The velocity that throws the entity from the start to the target at 45 degrees: with the
    /// start h above the target and d away from it, the flight takes t = sqrt(2 (h + d) / g), and
    /// the speed is d / t both along and up.
    /// </summary>
    public static Vector3 ThrowVelocity(EntityWrapper entity, Vector3 start, Vector3 target)
    {
        Vector2 offset = target.ToVector2() - start.ToVector2();
        float distance = offset.Length();
        float gravity = SharedGlobals.Gravity * (entity.GravityScale == 0 ? 1 : entity.GravityScale);
        float time = MathF.Sqrt(2 * MathF.Max(start.Z - target.Z + distance, 1f) / gravity);
        Vector2 along = distance > 0 ? offset / time : Vector2.Zero;
        return new Vector3(along, distance / time);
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

    /// <summary>
    /// A player dealt damage to an entity, as it worked it out: the entity's health is the health
    /// after the hit, the server's simulation of it takes the hit (its creature reacting to who
    /// dealt it), and unless the hit is not to be shared the other players are told. A gatherable
    /// entity hit down (a stone, a stump) is gathered: it goes, and its resource lies where it stood.
    /// A standing tree (a ServerTreeController at state -1, as spawned: every doodad of the tree's
    /// kind) hit down is felled instead: as its clients' TreeController does, it keeps its health,
    /// falls to one side or the other (0 or 1, the way the hit went) and is kept as its stump (2),
    /// its lumber lying where its trunk fell.
    /// </summary>
    public static void DamageEntity(DealDamageMessage message, EventBusArgs args, SyncStrategy syncStrategy)
    {
        if (!ServerGameState.Entities.TryGetValue(message.VictimId, out var model))
        {
            return;
        }

        model.Health = message.NewHealth;
        bool fells = model.Health <= 0 && model.EntityWrapper?.Controller is ServerTreeController && model.ControllerState is null or -1;
        if (fells)
        {
            model.Health = model.MaxHealth;
            model.EntityWrapper?.Health = model.MaxHealth;
        }
        else if (model.EntityWrapper is { Removed: false } victim)
        {
            EntityWrapper? source = message.OwnerId is { } ownerId && ServerGameState.Entities.TryGetValue(ownerId, out var owner) ? owner.EntityWrapper : null;
            SharedCombatHandler.DoDamage(new DamageInfo(message.DamageVfx, message.DamageSourceType, victim, message.HitInfo, source!,
                message.HitPosition, message.HitVelocity, message.AttackType, spellId: message.SpellId!)
            {
                FromNetwork = true,
                ShowDamageText = message.ShowDamageText,
                TotalDamageOverride = message.Damage,
            });
        }

        if (!message.DoNotShareDamage)
        {
            Send("entity-deal-damage", message, model.Position, model.WorldId, syncStrategy);
        }

        if (fells && model.EntityWrapper?.Gatherable is { } lumber)
        {
            int side = message.HitVelocity?.X < 0 ? 0 : 1;
            UpdateEntityState(model.Id, side);
            model.ControllerState = model.EntityWrapper.Controller.State = 2;
            InternalResourceStorageServerManager.DropResource(lumber.Ingredient.Name.Id!, lumber.Ingredient.Quantity, model.Position + new Vector3(side * 32 - 16, 0, 0), model.WorldId);
        }
        else if (model.Health <= 0 && model.EntityWrapper?.Gatherable is { Damageable: true } gatherable)
        {
            RemoveEntity(model.Id, new EntityRemoveInfo { RemoveType = EntityRemoveType.Killed });
            InternalResourceStorageServerManager.DropResource(gatherable.Ingredient.Name.Id!, gatherable.Ingredient.Quantity, model.Position, model.WorldId);
        }
    }

    /// <summary>
    /// The entity died and leaves its goods where it stood (or where told), each in stacks of the
    /// most that stack, and what its inventory holds (a chest's); a player's kill counts for its
    /// quests, and a boss leaves its loot chest and ends its fights.
    /// </summary>
    public static void RemoveAndDropGoods(Guid entityId, DroppedGoods goods, EntityRemoveInfo removeInfo, int? owningPlayerId, Vector3? overrideDropLocation)
    {
        if (!ServerGameState.Entities.TryGetValue(entityId, out var model))
        {
            return;
        }

        Vector3 at = overrideDropLocation ?? model.Position;
        foreach (var (itemId, quantity, _) in goods.ItemAmounts ?? [])
        {
            int maxStack = Math.Max(1, ItemDataBase.GetItemDataOrMissing(itemId).MaxStackSize);
            for (int left = quantity; left > 0; left -= maxStack)
            {
                WorldItemServerManager.SpawnNewItemAsWorldItem(itemId, Math.Min(left, maxStack), at, Vector3.Zero, model.WorldId, ownerPlayer: owningPlayerId);
            }
        }

        LootServerManager.DropEntityInventory(model, at, owningPlayerId);
        BossServerManager.SpawnBossLootChestForBossEntity(entityId);

        RemoveEntity(entityId, removeInfo);
        BossServerManager.OnBossEntityKilled(entityId);
        var killer = PlayerServerService.JoinedPlayers.Values.FirstOrDefault(player => player.Id == owningPlayerId);
        OnEntityKilledEvent.Send(entityId, model.BaseId, killer?.EntityId ?? Guid.Empty, killer != null ? EntityIds.PlayerBaseEntityGuid : Guid.Empty, WeaponTypeEnum.Melee);
    }

    /// <summary>
    /// What a bucket holds: nothing, or an amount of a resource; the players are told.
    /// </summary>
    public static bool SetBucketContent(ServerEntityModel bucket, BucketEntityHelperShared.BucketContentType type, string resourceId, int amount)
    {
        if (amount < 0)
        {
            return false;
        }

        UpdateEntityParameters(bucket, new Dictionary<string, string>
        {
            [BucketEntityHelperShared.TypeParameterName] = type.ToString(),
            [BucketEntityHelperShared.ResourceIdParameterKey] = resourceId,
            [BucketEntityHelperShared.AmountParameterKey] = amount.ToString(),
        }, SyncStrategy.SendToAll);
        return true;
    }

    /// <summary>
    /// The carrier takes the target up. A target held by another is taken from it only with a
    /// higher priority than that holder's, and a carrier holds one entity at a time. The players
    /// are told.
    /// </summary>
    public static bool TryAttach(ServerEntityModel carrier, ServerEntityModel target, EntityAttachPriority priority, SyncStrategy syncStrategy)
    {
        if (carrier.CarriedEntityId is { } carried && carried != target.Id)
        {
            return false;
        }

        if (target.CarrierEntityId is { } holderId && holderId != carrier.Id && ServerGameState.Entities.TryGetValue(holderId, out var holder))
        {
            if (holder.CarriedAttachPriority >= priority)
            {
                return false;
            }

            Detach(holder, null, syncStrategy);
        }

        carrier.CarriedEntityId = target.Id;
        carrier.CarriedAttachPriority = priority;
        target.CarrierEntityId = carrier.Id;
        target.IsThrown = false;
        target.ThrowerId = null;
        if (carrier.EntityWrapper is { Removed: false } carrierEntity && target.EntityWrapper is { Removed: false } targetEntity)
        {
            SharedEntitySystemController.TryAttach(carrierEntity, targetEntity, true);
        }

        Send("entity-attach", new AttachEntityRequest { CarrierEntityId = carrier.Id, TargetEntityId = target.Id, AttachPriority = priority },
            target.Position, target.WorldId, syncStrategy);
        return true;
    }

    /// <summary>
    /// The carrier lets go of what it holds (put down where told); the players are told.
    /// </summary>
    public static void Detach(ServerEntityModel carrier, Vector3? detachPosition, SyncStrategy syncStrategy)
    {
        if (carrier.CarriedEntityId is not { } carriedId)
        {
            return;
        }

        carrier.CarriedEntityId = null;
        carrier.CarriedAttachPriority = EntityAttachPriority.None;
        if (ServerGameState.Entities.TryGetValue(carriedId, out var carried) && carried.CarrierEntityId == carrier.Id)
        {
            carried.CarrierEntityId = null;
            if (detachPosition is { } position)
            {
                EntitySController.MoveEntity(carried, position);
            }
        }

        if (carrier.EntityWrapper is { Removed: false } carrierEntity)
        {
            SharedEntitySystemController.Detach(carrierEntity, detachPosition);
        }

        Send("entity-detach", new DetachEntityMessage { CarrierEntityId = carrier.Id, DetachPosition = detachPosition }, carrier.Position, carrier.WorldId, syncStrategy);
    }

    /// <summary>
    /// A player threw the target (from its thrower's hands, or wherever it was), as it shows it
    /// already; the target flies from the start with the velocity. The players are told.
    /// </summary>
    public static void ThrowSnapshot(ServerEntityModel? thrower, ServerEntityModel target, Vector3 start, Vector3 velocity, CastSpellArgs castSpellArgs, bool killWhenThrownHit, SyncStrategy syncStrategy)
    {
        Throw(thrower, target, start, velocity, castSpellArgs, killWhenThrownHit);
        Send("entity-throw", new ThrowEntityMessage
        {
            ThrowerEntityId = thrower?.Id, TargetEntityId = target.Id, CastSpellArgs = castSpellArgs, ThrowStartPosition = start, Velocity = velocity,
            KillWhenThrownHit = killWhenThrownHit,
        }, start, target.WorldId, syncStrategy);
    }

    /// <summary>
    /// As a throw, by a catapult.
    /// </summary>
    public static void CatapultSnapshot(ServerEntityModel? thrower, ServerEntityModel target, Vector3 start, Vector3 velocity, CastSpellArgs castSpellArgs, SyncStrategy syncStrategy)
    {
        Throw(thrower, target, start, velocity, castSpellArgs, false);
        Send("entity-throw", new ThrowEntityMessage
        {
            ThrowerEntityId = thrower?.Id, TargetEntityId = target.Id, CastSpellArgs = castSpellArgs, ThrowStartPosition = start, Velocity = velocity,
            IsCatapulted = true, KillWhenThrownHit = false,
        }, start, target.WorldId, syncStrategy);
    }

    /// <summary>
    /// A player interacted with the entity: its server controller answers.
    /// </summary>
    public static void EntityInteract(Guid entityId, Guid worldId, ServerJoinedPlayerModel player)
    {
        if (ServerGameState.Entities.TryGetValue(entityId, out var model) && model.WorldId == worldId
            && model.EntityWrapper is { Removed: false } entity && entity.Mask.HasFlags(Component.Controller))
        {
            EntityWrapper? playerEntity = player.EntityId is { } playerEntityId && ServerGameState.Entities.TryGetValue(playerEntityId, out var playerModel) ? playerModel.EntityWrapper : null;
            entity.Controller.OnInteract(playerEntity!);
        }
    }

    /// <summary>
    /// A message of a player for the server's controller of the entity.
    /// </summary>
    public static void HandleEntityControllerMessage(EntitiesControllerMessage message)
    {
        if (ServerGameState.Entities.TryGetValue(message.EntityId, out var model) && model.EntityWrapper is { Removed: false } entity
            && entity.Mask.HasFlags(Component.Controller))
        {
            entity.Controller.ReceiveEntityControllerMessage(message.Message);
        }
    }

    private static void Throw(ServerEntityModel? thrower, ServerEntityModel target, Vector3 start, Vector3 velocity, CastSpellArgs castSpellArgs, bool killWhenThrownHit)
    {
        if (target.CarrierEntityId is { } holderId && ServerGameState.Entities.TryGetValue(holderId, out var holder))
        {
            holder.CarriedEntityId = null;
        }

        if (thrower != null && thrower.CarriedEntityId == target.Id)
        {
            thrower.CarriedEntityId = null;
        }

        target.CarrierEntityId = null;
        target.IsThrown = true;
        target.ThrowerId = thrower?.Id;
        target.ThrownCastSpellArgs = castSpellArgs;
        target.KillWhenThrowHit = killWhenThrownHit;
        target.Velocity = velocity;
        EntitySController.MoveEntity(target, start);
        if (target.EntityWrapper is { Removed: false } targetEntity)
        {
            SharedEntitySystemController.Throw(thrower?.EntityWrapper, thrower?.Id, targetEntity, start, velocity, castSpellArgs, killWhenThrownHit);
        }
    }

    private static void Send(string key, object message, Vector3 position, Guid worldId, SyncStrategy syncStrategy)
    {
        BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks(key, message, position.ToVector2(), syncStrategy, worldId);
    }
}
