/*
 * Server-side decoration placement, removal, upgrade and area lookup. Spawning and upgrading each
 * create a decoration instance, then an entity with the same Guid in the outside world, mark the
 * tiles as under construction and notify clients. Removal frees the tiles and notifies clients.
 * The lookup tests each decoration's circular radius against a rectangle of tiles.
 */
using ObteRa.Entities;
using ObteRa.Models.Decorations;
using ObteRa.Models.Quests.EventModels;
using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using ObteRa.MessageModels.Decorations;
using ObteRa.Models;
using ObteRa.SyncStrategies;
using ObteRa.Toolkit;
using Shared.Models.Construction;
using Shared.Data;
using Shared.Data.Decorations;
using Shared.Helpers;
using Shared.Models.Items;
using Shared.Models.Player;
using static Shared.Models.WorldTile;

namespace ObteRa.ServerManagers;

public static class DecorationsServerManager
{
    /// <summary>
    /// Fails without side effects if the construction has no spawned id, the decoration data is
    /// unknown or the controller rejects the placement. Once the decoration is added it returns
    /// true even if entity spawning fails; in that case the tiles are still marked and clients are
    /// not messaged.
    /// </summary>
    public static bool TrySpawnNewDecorationConstruction(string constructionId, Guid spawnId, 
        Rectangle tileBounds, Guid? constructionSiteId, Guid? characterId)
    {
        var construction = ConstructionDataBase.GetConstructionOrMissing(constructionId);
        
        if (construction.SpawnedId is null)
        {
            ServerWarningHelper.Warning("TrySpawnNewDecorationConstruction: Spawned ID was set to null for the construction " + constructionId);
            return false;
        }
        if (!DecorationsDataBase.TryGetDecoration(construction.SpawnedId, out var decorationData))
            return false;
        
        
        var decorationInstanceModel = DecorationsSController.AddDecoration(construction, decorationData, tileBounds, spawnId);

        if (decorationInstanceModel is null)
            return false;
        
        // The entity reuses spawnId, so the decoration instance and its entity share one id. It is
        // placed at the centre of the tile bounds plus the construction's offset.
        var serverEntityModel =  EntitySController.SpawnEntity(new SpawnEntityArgs
        {
            Position = TileBoundsHelper.GetCenteredPositionFromTileBounds(tileBounds).ToVector3Xyz() + construction.SpawnOffset, 
            Direction = 0, 
            BaseId = decorationData.SpawnedEntityGuid,
            Id = spawnId, Velocity = Vector3.Zero, 
            WorldId = ServerRunState.OutsideWorld.Id
        });
        
        WorldTileServerManager.FillRectangle(tileBounds, null, StructureType.UnderConstructionDecorations);
        
        if (serverEntityModel is null)
            ServerWarningHelper.Warning($"{nameof(TrySpawnNewDecorationConstruction)}: Failed spawning entity for Decoration {decorationData.Id} with construction ID {constructionId}. Aborting clients update");
        else {
            DecorationsServerService.Send_DecorationSpawned(new DecorationSpawnedMessage
            {
                ServerEntityModel = serverEntityModel, 
                DecorationInstance = decorationInstanceModel, 
                ConstructionSiteId = constructionSiteId
            });
        }
        
        return true;
    }

    public static bool RemoveDecoration(Guid decorationId)
    {
        if (!ServerGameState.TryGetDecoration(decorationId, out var decorationInstance))
            return false;
        
        WorldTileServerManager.FillRectangle(decorationInstance.TileBounds, null, StructureType.Empty);

        DecorationsSController.RemoveDecoration(decorationInstance, false);
        
        DecorationsServerService.Send_RemoveDecoration(new RemoveDecorationMessage { DecorationId = decorationId });

        return true;
    }
    
    /// <summary>
    /// Replaces a decoration with the construction's upgraded form on the same tiles, under a new
    /// Guid. All lookups run before materials are spent, so a bad id costs nothing.
    /// </summary>
    public static bool TryUpgradeDecoration(Guid decorationId, string constructionId, bool consumeMaterials, Guid resourceSourceId)
    {
        if (!ServerGameState.TryGetDecoration(decorationId, out var decorationInstance))
            return false;
        
        var construction = ConstructionDataBase.GetConstructionOrNull(constructionId);
        if (construction is null)
            return false;

        if (construction.Type != ConstructionType.Upgrade)
            return false;

        var decorationData = DecorationsDataBase.GetDecorationOrNull(construction.SpawnedId!);
        if (decorationData is null)
            return false;
        
        // Materials are spent only when consumeMaterials is set; a failed spend aborts before the
        // old decoration is touched.
        if (consumeMaterials && !ConstructionsServerManager.TrySpendConstructionUpgrade(construction, resourceSourceId))
            return false;
        
        var tileBounds = decorationInstance.TileBounds;
        DecorationsSController.RemoveDecoration(decorationInstance, true);
        
        var decorationGuid = Guid.NewGuid();
        
        var upgradedDecoration = DecorationsSController.AddDecoration(construction,decorationData, tileBounds,
            decorationGuid);

        // By now the old decoration is gone and any materials are spent, so the tiles are emptied
        // and clients are told the old id was removed.
        if (upgradedDecoration is null)
        {
            WorldTileServerManager.FillRectangle(tileBounds, null, StructureType.Empty);
            DecorationsServerService.Send_RemoveDecoration(new RemoveDecorationMessage { DecorationId = decorationId });
            return false;
        }
        
        var serverEntityModel =  EntitySController.SpawnEntity(new SpawnEntityArgs
        {
            Position = TileBoundsHelper.GetCenteredPositionFromTileBounds(tileBounds).ToVector3Xyz() + construction.SpawnOffset, 
            Direction = 0, 
            BaseId = decorationData.SpawnedEntityGuid,
            Id = decorationGuid, Velocity = Vector3.Zero, 
            WorldId = ServerRunState.OutsideWorld.Id
        });
        
        WorldTileServerManager.FillRectangle(tileBounds, null, StructureType.UnderConstructionDecorations);
        
        // Clients receive the old id alongside the new instance so they can swap one for the
        // other.
        DecorationsServerService.Send_DecorationUpgraded(new DecorationUpgradedMessage
        {
            OldDecorationId = decorationId, 
            ServerEntityModel = serverEntityModel,
            UpgradedDecorationInstance = upgradedDecoration
        });
        return true;
    }

    /// <summary>
    /// Lazy iterator: nothing is scanned until it is enumerated. Every decoration is tested, with
    /// the query rectangle converted to world units and each decoration treated as a circle of its
    /// Radius around its tile-bounds centre.
    /// </summary>
    public static IEnumerable<DecorationInstanceModel> GetDecorationsIntersectingTileBounds(Rectangle tileBounds)
    {
        var centerPos = TileBoundsHelper.GetCenteredPositionFromTileBounds(tileBounds);
        
        foreach (var decorationInstance in ServerGameState.Decorations.Values)
        {
            var decorationCenterPos = TileBoundsHelper.GetCenteredPositionFromTileBounds(decorationInstance.TileBounds);

            if (CandideMathHelper.RectangleIntersectsCircle(centerPos, tileBounds.Width * FarmGame.WORLD_TILE_SIZE, tileBounds.Height * FarmGame.WORLD_TILE_SIZE, 
                    decorationCenterPos, decorationInstance.Radius))
            {
                yield return decorationInstance;
            }
        }
    }

}
