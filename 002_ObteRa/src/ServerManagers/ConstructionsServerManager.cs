using DorleZa.Shared.Helpers;
using ObteRa.Entities;
using ObteRa.MessageModels.Constructions;
using ObteRa.Models;
using ObteRa.Models.Player;
using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using ObteRa.Toolkit;
using Shared.Combat.Spells.Parameters;
using Shared.Data;
using Shared.Entity;
using Shared.Models.Construction;
using ObteRa.Models.Quests.EventModels;

namespace ObteRa.ServerManagers;

public static class ConstructionsServerManager
{
    /// <summary>
    /// Pays an upgrade's cost, all of it or nothing, from the material storages of the town of the
    /// building that does the work; the storages' changes are told.
    /// </summary>
    public static bool TrySpendConstructionUpgrade(ConstructionModel construction, Guid resourceSourceId)
    {
        if (!ServerGameState.TryGetBuilding(resourceSourceId, out var source) || source.InstanceModel.TownId is not { } townId)
        {
            return false;
        }

        var (canSpend, costPerStorage) = InternalResourceStorageSController.CanSpendConstructionUpgradeCostForTown(construction, townId);
        if (!canSpend)
        {
            return false;
        }

        foreach (var (buildingId, costs) in costPerStorage)
        {
            if (costs.Count > 0 && ServerGameState.TryGetBuilding(buildingId, out var storageBuilding)
                && storageBuilding.InstanceModel.ResourceStorageId is { } storageId && ServerGameState.TryGetInternalResourceStorage(storageId, out var storage)
                && InternalResourceStorageSController.DepleteResources(storage, costs.ToArray(), null) is { } update)
            {
                InternalResourceStorageServerService.Send_StorageChanged(update);
            }
        }

        return true;
    }

    /// <summary>
    /// The player places the construction that its item names (a workbench, a chest ...) at the
    /// tile, in the world it stands in, and spends one of the item: the stack left, or null when
    /// the item is not in its bag or the construction can't be made.
    /// </summary>
    public static int? TryPlaceConstruction(GetPlaceConstructionRequest request, ServerPlayerCharacter player)
    {
        Guid inventoryId = player.Character.CharacterInventoryModel.InventoryId;
        if (!ServerGameState.ItemInstances.TryGetValue(request.ItemInstanceId, out var item) || !SimpleInventoryServerManager.CanExpendItem(item, inventoryId)
            || item.Data.Usable?.SpellTypeArgs is not PlaceConstructionSpellArgs args || ConstructionDataBase.GetConstructionOrNull(args.ConstructionId) is not { } construction
            || !TrySpawnConstruction(construction, new Rectangle(request.TilePosition, construction.ConstructionSpaceInfo.GetMainArea.TileBounds.Size),
                request.EntityId == Guid.Empty ? Guid.NewGuid() : request.EntityId, player.Character.WorldId, null, null, player.Character.EntityId))
        {
            return null;
        }

        SimpleInventoryServerManager.TryExpendOneItem(item, inventoryId);
        return item.StackCount;
    }

    /// <summary>
    /// Makes what the construction builds on the tiles, as its kind says: an entity (with its
    /// inventory, if it has one), a decoration or a building; the players are told, and it is a
    /// quest event (for the player whose request made it). An entity that a player placed names
    /// its character (owner_character_id). False for the other kinds, or when it can't be made.
    /// </summary>
    public static bool TrySpawnConstruction(ConstructionModel construction, Rectangle tileBounds, Guid spawnId, Guid worldId, Guid? constructionSiteId, Guid? townId, Guid? ownerCharacterId = null)
    {
        if (!SpawnConstruction(construction, tileBounds, spawnId, worldId, constructionSiteId, townId, ownerCharacterId))
        {
            return false;
        }

        OnConstructionSpawnedEvent.Send(construction, ServerGlobals.CurrentPlayerCharacter?.Character.EntityId);
        return true;
    }

    private static bool SpawnConstruction(ConstructionModel construction, Rectangle tileBounds, Guid spawnId, Guid worldId, Guid? constructionSiteId, Guid? townId, Guid? ownerCharacterId)
    {
        switch (construction.Type)
        {
            case ConstructionType.Entity:
                if (!Guid.TryParse(construction.SpawnedId, out Guid baseId) || EntitySController.SpawnEntity(new SpawnEntityArgs
                    {
                        Id = spawnId,
                        BaseId = baseId,
                        WorldId = worldId,
                        Position = TileBoundsHelper.GetCenteredPositionFromTileBounds(tileBounds).ToVector3Xy() + construction.SpawnOffset,
                        Parameters = ownerCharacterId is { } owner ? new() { ["owner_character_id"] = owner.ToString() } : null,
                        InventoryId = construction.SpawnInventory && construction.SpawnInventoryParameters is { } inventory
                            ? SimpleInventorySController.CreateNewInventory(inventory, false).Id : null,
                    }) is not { } model)
                {
                    return false;
                }

                EntityServerService.Send_ConstructionSpawnEntity(new ConstructionSpawnEntityMessage
                {
                    Model = model, ConstructionSiteId = constructionSiteId, ConstructionId = construction.Id, PlacementSoundId = construction.PlaceSoundId ?? "",
                });
                return true;
            case ConstructionType.Decoration:
                return DecorationsServerManager.TrySpawnNewDecorationConstruction(construction.Id, spawnId, tileBounds, constructionSiteId, null);
            case ConstructionType.Building:
                return BuildingsServerManager.TryCreateBuilding(construction, tileBounds, townId, constructionSiteId) != null;
            default:
                return false;
        }
    }

    /// <summary>
    /// The construction site is built once its progress reaches what its construction asks: its
    /// cost is taken from the resources lying on it (unless the config turns that off), what it
    /// builds is made, and the site goes. False, with nothing spent, when it is not that far, the
    /// resources on it are too few or the construction can't be made.
    /// </summary>
    public static bool TryBuildConstructionSite(ConstructionSiteModel site)
    {
        if (ConstructionDataBase.GetConstructionOrNull(site.ConstructionId) is not { } construction || site.StoredProgress < construction.RequiredConstructionProgress)
        {
            return false;
        }

        List<ServerEntityModel> materials = [];
        if (!ServerGameState.Config.DisableConstructionMaterialRequirements && !TryFindSiteMaterials(site, construction.ConstructionMaterialsRequirement, materials)
            || !TrySpawnConstruction(construction, site.TileBounds, Guid.NewGuid(), site.WorldId, site.Id, site.TownId))
        {
            return false;
        }

        foreach (ServerEntityModel material in materials)
        {
            EntityServerManager.RemoveEntity(material.Id, new EntityRemoveInfo { RemoveType = EntityRemoveType.ConsumedResource });
        }

        ConstructionSitesSController.RemoveConstructionSite(site.Id);
        ConstructionsServerService.Send_RemoveConstructionSite(site.Id);
        return true;
    }

    /// <summary>
    /// The resource entities lying on the site that pay the cost, one after another while a
    /// material they hold is still wanted; false when all those on it pay too little.
    /// </summary>
    private static bool TryFindSiteMaterials(ConstructionSiteModel site, ConstructionMaterialsAggregate cost, List<ServerEntityModel> materials)
    {
        var wanted = new Dictionary<string, int>(cost.MaterialAmounts);
        var area = new Rectangle(site.TileBounds.Location * new Point(FarmGame.WORLD_TILE_SIZE), site.TileBounds.Size * new Point(FarmGame.WORLD_TILE_SIZE));
        foreach (ServerEntityModel entity in ServerGameState.Worlds.GetValueOrDefault(site.WorldId)?.Entities.Values ?? Enumerable.Empty<ServerEntityModel>())
        {
            if (entity.EntityWrapper?.ConstructionMaterials is not { } held || !area.Contains(entity.Position.ToVector2())
                || !held.MaterialAmounts.Any(material => wanted.GetValueOrDefault(material.Key) > 0))
            {
                continue;
            }

            materials.Add(entity);
            foreach (var (materialId, amount) in held.MaterialAmounts)
            {
                if (wanted.ContainsKey(materialId))
                {
                    wanted[materialId] -= amount;
                }
            }
        }

        return wanted.Values.All(amount => amount <= 0);
    }
}
