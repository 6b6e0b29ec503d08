using ObteRa.Entities;
using ObteRa.MessageModels.Furniture;
using ObteRa.MessageModels.Jobs;
using ObteRa.MessageModels.InternalResourceStorage;
using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using Shared.Data;
using Shared.Data.Furniture;
using Shared.Entity;
using Shared.Helpers;
using Shared.Models.Player;

namespace ObteRa.ServerManagers;

/// <summary>
/// Furniture in the worlds: entities that the players place, restyle, pick up again and have
/// made at their buildings' jobs. How many pieces of each a player has is the player's own.
/// </summary>
public static class FurnitureServerManager
{
    /// <summary>
    /// The entity and frame of the furniture's rotation, alternate and style (a frame of the style,
    /// picked by the entity's id); false when the furniture has no such.
    /// </summary>
    private static bool TryGetStyle(FurnitureData furniture, int rotation, int alternate, int style, Guid entityId, out Guid baseId, out int frame)
    {
        (baseId, frame) = (Guid.Empty, 0);
        if (rotation < 0 || rotation >= furniture.Rotations.Length || alternate < 0 || alternate >= furniture.Rotations[rotation].Length)
        {
            return false;
        }

        var (entity, _, styles, _) = furniture.Rotations[rotation][alternate];
        if (style < 0 || style >= styles.Length || styles[style].Length == 0)
        {
            return false;
        }

        (baseId, frame) = (entity, styles[style][EntityHelper.GetEntityIdBasedRandom(entityId, styles[style].Length)]);
        return true;
    }

    /// <summary>
    /// The piece of furniture stands where the player put it, in the world it is in, under the id
    /// the player chose, as placed by its character (owner_character_id), with the inventory of
    /// the construction that spawns its entity with one (the chest's); the players are told. Null
    /// when there is no such furniture or style.
    /// </summary>
    public static ServerEntityModel? TryPlaceFurniture(GetPlaceFurnitureMessage message, PlayerCharacterModel character)
    {
        if (FurnitureDataBase.GetOrNull(message.FurnitureId) is not { } furniture
            || !TryGetStyle(furniture, message.Rotation, message.Alternate, message.Style, message.EntityId, out Guid baseId, out int frame)
            || EntitySController.SpawnEntity(new SpawnEntityArgs
            {
                Id = message.EntityId, BaseId = baseId, WorldId = character.WorldId, Position = message.Position, FrameOverride = frame,
                Parameters = new() { ["owner_character_id"] = character.EntityId.ToString() },
                InventoryId = ConstructionDataBase.DataMap.Values.FirstOrDefault(construction => construction.SpawnInventory && construction.SpawnedId == baseId.ToString())?.SpawnInventoryParameters
                    is { } inventory ? SimpleInventorySController.CreateNewInventory(inventory, false).Id : null,
            }) is not { } model)
        {
            return null;
        }

        FurnitureServerService.Send_FurniturePlaced(model);
        return model;
    }

    /// <summary>
    /// The pieces of furniture among the entities go, what a piece's inventory holds (a chest's)
    /// dropped where it stood: how many of each were picked up.
    /// </summary>
    public static List<(string id, int amount)> PickupFurniture(IEnumerable<Guid> entityIds)
    {
        var pickedUp = new Dictionary<string, int>();
        foreach (Guid entityId in entityIds.Distinct())
        {
            if (ServerGameState.Entities.TryGetValue(entityId, out var entity) && FurnitureDataBase.TryGetFurnitureIdFromEntity(entity.BaseId, entity.FrameOverride, out var furnitureId))
            {
                EntityServerManager.RemoveEntity(entityId, new EntityRemoveInfo { RemoveType = EntityRemoveType.Furniture });
                LootServerManager.DropEntityInventory(entity, entity.Position, null);
                pickedUp[furnitureId] = pickedUp.GetValueOrDefault(furnitureId) + 1;
            }
        }

        return pickedUp.Select(pair => (pair.Key, pair.Value)).ToList();
    }

    /// <summary>
    /// The piece of furniture takes another rotation, alternate and style: on the same entity its
    /// frame changes and the players are told it; another entity takes its place (same id and
    /// place) and is told as placed.
    /// </summary>
    public static bool TryChangeStyle(FurnitureChangeStyleMessage message)
    {
        if (!ServerGameState.Entities.TryGetValue(message.EntityId, out var entity)
            || !FurnitureDataBase.TryGetFurnitureIdFromEntity(entity.BaseId, entity.FrameOverride, out var furnitureId)
            || !TryGetStyle(FurnitureDataBase.DataMap[furnitureId], message.Rotation, message.Alternate, message.Style, entity.Id, out Guid baseId, out int frame))
        {
            return false;
        }

        if (baseId == entity.BaseId)
        {
            entity.FrameOverride = frame;
            FurnitureServerService.Send_FurnitureStyle(entity, new FurnitureStyleMessage { EntityId = entity.Id, Rotation = message.Rotation, Alternate = message.Alternate, Frame = frame });
            return true;
        }

        EntitySController.RemoveEntity(entity.Id, new EntityRemoveInfo { RemoveType = EntityRemoveType.Replaced });
        if (EntitySController.SpawnEntity(new SpawnEntityArgs { Id = entity.Id, BaseId = baseId, WorldId = entity.WorldId, Position = entity.Position, FrameOverride = frame }) is not { } replaced)
        {
            return false;
        }

        FurnitureServerService.Send_FurniturePlaced(replaced);
        return true;
    }

    /// <summary>
    /// The job's building makes a piece of the furniture: its recipe's resources are taken from the
    /// building's resource storage, and its items as the player's moves say. Null when the job,
    /// the furniture's recipe or the resources are missing.
    /// </summary>
    public static GetTryCraftFurnitureResponse? TryCraftFurniture(GetTryCraftFurnitureMessage message, Server.Network.ConnectedPeer peer)
    {
        if (!ServerGameState.TryGetJob(message.JobId, out var job) || FurnitureDataBase.GetOrNull(message.FurnitureId)?.Recipe is not { } recipe
            || job.BuildingId is not { } buildingId || !ServerGameState.TryGetBuilding(buildingId, out var building))
        {
            return null;
        }

        var response = new GetTryCraftFurnitureResponse { FurnitureId = message.FurnitureId };
        if (recipe.ResourceAmounts is { Length: > 0 } resources)
        {
            if (building.InstanceModel.ResourceStorageId is not { } storageId || !ServerGameState.TryGetInternalResourceStorage(storageId, out var storage)
                || !InternalResourceStorageSController.CheckCanRemoveResources(storage, resources))
            {
                return null;
            }

            UpdateInternalResourceStorageChangedMessage update = InternalResourceStorageSController.DepleteResources(storage, resources, null);
            InternalResourceStorageServerService.Send_StorageChanged(update);
            response.StorageUpdates = [update];
        }

        if (message.InventoryApplyManyDelta is { } delta)
        {
            InventoryActions.ServerSimpleInventoryManager_Player.Player_InventoryApplyManyDelta(delta.Actions, peer);
        }

        return response;
    }
}
