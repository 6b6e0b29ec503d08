/*
 * Server-side crop lifecycle: planting, watering, growth completion and harvesting. Each action
 * updates server state through CropServerController, changes world tiles where needed, then tells
 * clients through CropServerService. Harvests either keep a regrowable crop in place or remove it,
 * then roll loot from the crop's drop table with world-stat bonuses. Planting paths check that the
 * crop can spawn before spending the item, so an item is never used up on a tile that rejects the
 * crop. Watering collects the affected tiles into a shared static list that is sent to clients in
 * a single message.
 */
using ObteRa.Data.DataModels;
using ObteRa.Entities;
using ObteRa.EventBus;
using ObteRa.Models;
using ObteRa.Models.Quests.EventModels;
using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using ObteRa.SyncStrategies;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Analytics;
using Shared.Combat.Spells.Parameters;
using Shared.Data;
using Shared.Entity;
using Shared.Helpers;
using Shared.Models.DropTables;
using Shared.Models.Items;
using static Shared.Models.WorldTile;
using ObteRa.MessageModels.Crops;
using Shared.Models.Player;

namespace ObteRa.ServerManagers;

public static class CropServerManager
{
    /// <summary>
    /// Returns null and does nothing else when the controller refuses the spawn; otherwise the tile
    /// is marked Tilled and the spawn message goes only to the players the sync strategy selects.
    /// </summary>
    public static CropServerModel SpawnCrop(string cropId, Point tilePosition, bool plantedByPlayer, SyncStrategy syncStrategy)
    {
        var cropServerModel = CropServerController.SpawnCrop(tilePosition, cropId);
        if (cropServerModel == null)
            return null;
        
        ServerRunState.Analytics.Log("plant:" + AnalyticsHandler.ToIdString(cropId));
        
        WorldTilesServerController.FillRectangle(new Rectangle(tilePosition, new Point(1,1)), null, StructureType.Tilled);
        
        CropServerService.SendSpawnCrop(new SpawnCropMessage {CropId = cropId, TilePosition = tilePosition, PlantedByPlayer = plantedByPlayer}, syncStrategy);

        return cropServerModel;
    }

    /// <summary>
    /// Harvests a fully grown crop and drops its loot at the tile centre, e.g. tile (4,7) drops at
    /// (4.5,7.5) times WORLD_TILE_SIZE. Missing or unripe crops are ignored. A regrowable crop
    /// stays and is re-sent; any other crop is removed first and the removal is sent at the end,
    /// whether or not loot dropped.
    /// </summary>
    public static void HarvestCrop(Point tilePosition, int? owningPlayerId = null)
    {
        if (!ServerGameState.Crops.TryGetValue(tilePosition, out var crop))
            return;

        if (!crop.FullyGrown)
            return;
        
        ServerRunState.Analytics.Log("harvest:" + AnalyticsHandler.ToIdString(crop.CropDataId));
        
        if (crop.CropData.AllowRepeatableHarvest)
        {
            //Keep crop in world and update its dates etc
            CropServerController.HarvestRegrowableCrop(crop);
            
            //Send Updated Crop Out to players
            CropServerService.SendUpdateCrop(crop, true);
        }
        else
        {
            if (!CropServerController.RemoveCrop(tilePosition))
                return;
        }
        
        
        var bonusSeedChance = 0f;
        var dropTable = crop.CropData.DropTable;
        // Wild crops switch to the wild drop table only when one exists, and only then get the
        // wild seed bonus chance.
        if (crop.IsWild && crop.CropData.WildDropTable is not null)
        {
            dropTable = crop.CropData.WildDropTable;
            bonusSeedChance += ServerRunState.WorldStats.Get("WorldStats_WildCropsSeedBonusChance");
        }
        
        if (dropTable is not null)
        {
            var droppedGoods = GetCropDroppedGoods(crop, dropTable, bonusSeedChance, owningPlayerId);
        
            LootServerManager.DropGoods(droppedGoods, (tilePosition.ToVector3Xy() + new Vector3(0.5f)) * FarmGame.WORLD_TILE_SIZE,
                Vector3.Zero, ServerRunState.OutsideWorld.Id, owningPlayerId);
            
            // The harvesting player's character entity id is looked up only when a player id was
            // given; a player who can't be found yields null.
            OnCropHarvestedEvent.Send(crop, droppedGoods, owningPlayerId is null
                ? null
                : PlayerServerService.GetPlayerInfoFromJoinedPlayerId(owningPlayerId.Value)?.Player.Character.EntityId);
        }
        
        
        


        // Regrowable crops were already updated for clients above, so they must not be sent a
        // removal.
        if (crop.CropData.AllowRepeatableHarvest)
            return;
            
        CropServerService.SendRemoveCrop(crop, true);
    }
    
    /// <summary>
    /// Same ripeness and removal rules as HarvestCrop, but the goods are returned to the caller
    /// instead of being dropped in the world, with no seed bonus and no owning player. Analytics
    /// are not logged here, and clients are told about the removal or update before the loot is
    /// rolled.
    /// </summary>
    public static DroppedGoods? HarvestCropAndGetDroppedGoods(Point tilePosition)
    {
        if (!ServerGameState.Crops.TryGetValue(tilePosition, out var crop))
            return null;

        if (!crop.FullyGrown)
            return null;
        
        if (!crop.CropData.AllowRepeatableHarvest)
        {
            if (!CropServerController.RemoveCrop(tilePosition))
                return null;
            
            CropServerService.SendRemoveCrop(crop, false);
        }
        else
        {
            CropServerController.HarvestRegrowableCrop(crop);
            CropServerService.SendUpdateCrop(crop, false);
        }
        
        var dropTable = crop.CropData.DropTable;
        if (dropTable is null)
            return null;
        
        var droppedGoods = GetCropDroppedGoods(crop, dropTable, 0f, null);
        
        OnCropHarvestedEvent.Send(crop, droppedGoods);

        return droppedGoods;
    }
    
    /// <summary>
    /// Builds the per-item modifier applied to each rolled drop. The non-wild harvest bonus and the
    /// mushroom bonus add into one doubling chance. For fruit trees, the owning player's
    /// "pomonas_gift" flag value is added to every food item.
    /// </summary>
    private static DroppedGoods GetCropDroppedGoods(CropServerModel crop, DropTableSystem dropTable, float extraSeedChance, int? owningPlayerId)
    {
        var bonusDropChance = 0f;
        int extraFood = 0;

        if (!crop.IsWild)
        {
            bonusDropChance += ServerRunState.WorldStats.Get("WorldStats_CropHarvestBonusChance");
        }

        if (crop.CropData.CropType == CropType.Mushroom)
        {
            bonusDropChance += ServerRunState.WorldStats.Get("WorldStats_MushroomBonusChance");
        }
        else if (crop.CropData.CropType == CropType.FruitTree)
        {
            if (owningPlayerId is not null && PlayerServerService.GetPlayerInfoFromJoinedPlayerId(owningPlayerId.Value) is (var player, _))
            {
                extraFood += (int)player.Character.GetFlagValue1("pomonas_gift");
            }
        }
        
        return LootServerManager.GenerateDroppedGoods(dropTable,0f, droppedGood =>
        {
            // Extra food is added before any doubling, so it is doubled too: a food drop of 2 with
            // extraFood 1 becomes 3, then 6 if the bonus roll passes.
            if (extraFood > 0)
            {
                var itemData = ItemDataBase.GetItemDataOrMissing(droppedGood.ItemId);
                if (itemData.Flags.HasFlag(ItemFlag.Food))
                {
                    droppedGood.Amount += extraFood;
                }
            }
            
            // Seed doubling and bonus doubling roll independently, so a seed can be multiplied by
            // four.
            if (extraSeedChance > 0
                && ItemDataBase.GetItemDataOrMissing(droppedGood.ItemId).Flags.HasFlag(ItemFlag.Seed)
                && ServerGlobals.Random.NextSingle() < extraSeedChance)
                droppedGood.Amount *= 2;
        
            if (bonusDropChance > 0)
            {
                if (ServerGlobals.Random.NextSingle() < bonusDropChance)
                {
                    droppedGood.Amount *= 2;
                }
            }
            
            return droppedGood;
        });
    }
    

    
    
    
    
    /// <summary>
    /// Plants from a given inventory without naming a player. The item is spent only after
    /// CanSpawnCrop passes, and every player receives the spawn.
    /// </summary>
    public static void PlaceCropsFromInventory(Point tile, Guid itemInstanceId, Guid inventoryId)
    {
        if (!ServerGameState.ItemInstances.TryGetValue(itemInstanceId, out var itemInstance))
            return;
        
        if (!(itemInstance.Data.Usable?.SpellTypeArgs is PlaceCropSpellArgs placeCropSpellArgs))
            return;
        
        //Cropdata check
        if (!CropServerController.CanSpawnCrop(tile, placeCropSpellArgs.CropId, false, out _))
            return;
        
        if (!SimpleInventoryServerManager.TryExpendOneItem(itemInstance, inventoryId))
            return;
        
        SpawnCrop(placeCropSpellArgs.CropId, tile, false, SyncStrategy.Everyone());
    }

    /// <summary>
    /// Returns null on any failed check. Once the item is spent from the planting player's own
    /// inventory, it returns the stack count left after spending.
    /// </summary>
    public static int? TryPlaceCrop(Point tilePosition, Guid itemInstanceId, EventBusArgs args)
    {
        if (PlayerServerService.GetPlayerInfoFromPeerId(args.Peer.Id) is not var (player, joinedPlayer))
            return null;
        
        if (!ServerGameState.ItemInstances.TryGetValue(itemInstanceId, out var itemInstance))
            return null;
        
        if (!(itemInstance.Data.Usable?.SpellTypeArgs is PlaceCropSpellArgs placeCropSpellArgs))
            return null;
        
        
        if (!CropServerController.CanSpawnCrop(tilePosition, placeCropSpellArgs.CropId, false, out _))
            return null;
        
        if (!SimpleInventoryServerManager.TryExpendOneItem(itemInstance, player.Character.CharacterInventoryModel.InventoryId))
            return null;

        // Every player except the planter receives the spawn message.
        var newCrop = SpawnCrop(placeCropSpellArgs.CropId, tilePosition, true, 
            SyncStrategy.SkipPlayer(joinedPlayer.Id));
        
        
        if (newCrop is not null)
        {
            var playerId = PlayerServerService.GetPlayerInfoFromPeerId(args.Peer.Id)?.Player.Character.EntityId;
            OnCropPlantedEvent.Send(newCrop, playerId);
        }
        

        
        return itemInstance.StackCount;
    }

    
    /// <summary>
    /// Plants straight from item data without spending anything; returns whether the spawn
    /// succeeded.
    /// </summary>
    public static bool TryPlaceCropFromItemData(Point tilePosition, ItemData item)
    {
        if (!(item.Usable?.SpellTypeArgs is PlaceCropSpellArgs placeCropSpellArgs))
            return false;
        
        if (!CropServerController.CanSpawnCrop(tilePosition, placeCropSpellArgs.CropId, false, out _))
            return false;
        
        return SpawnCrop(placeCropSpellArgs.CropId, tilePosition, false, SyncStrategy.Everyone()) is not null;
    }
    
    /// <summary>
    /// Shared scratch list that WetCircle fills and WaterTilesAndCrops sends. It is cleared at the
    /// start of each watering call, so its contents are valid only until the next call.
    /// </summary>
    private static readonly List<Point> ReUseTilePositionsList = new ();
    /// <summary>
    /// Converts the world position to tile units and wets tilled ground within splashRadius tiles.
    /// Clients are messaged only when at least one tilled tile was hit.
    /// </summary>
    public static void WaterTilesAndCrops(Vector2 centerPosition, float splashRadius = 3)
    {
        var spawnTile = centerPosition / FarmGame.WORLD_TILE_SIZE;
        
        ReUseTilePositionsList.Clear();
        
        WetCircle(spawnTile.X, spawnTile.Y, splashRadius, ServerRunState.ServerChunkedWorld.WorldSize.X, ServerRunState.ServerChunkedWorld.WorldSize.Y);

        if (ReUseTilePositionsList.Count > 0)
        {
            CropServerService.SendWaterCrops(centerPosition, ReUseTilePositionsList);
        }
    }
    
    /// <summary>
    /// Walks the tiles inside the circle's bounding box, clamped to the world size. The 0.5 shift
    /// measures distance from each tile's centre: centre (10.5,4.5) with radius 3 gives cx 10, x
    /// range 7 to 13, and tile 13 has dx 3, which is exactly on the radius and included.
    /// </summary>
    private static void WetCircle(float cx, float cy, float radius, int arrayWidth, int arrayHeight)
    {
        var radiusSqr = radius * radius;
        cx -= 0.5f;
        cy -= 0.5f;
        var minX = (int)(cx - radius);
        var minY = (int)(cy - radius);
        var maxX = (int)(cx + radius + 1);
        var maxY = (int)(cy + radius + 1);
        if (minX < 0) minX = 0;
        if (minY < 0) minY = 0;
        if (maxX > arrayWidth) maxX = arrayWidth;
        if (maxY > arrayHeight) maxY = arrayHeight;
        
        // One status object, stamped with the current time, is shared by every tile wetted in this
        // call.
        var farmlandStatus = new FarmlandStatusModel(ServerGameState.Time);

        for (int ys = minY; ys < maxY; ys++)
        {
            var dy = ys - cy;
            for (int xs = minX; xs < maxX; xs++)
            {
                var dx = xs - cx;
                if (dx * dx + dy * dy > radiusSqr) continue;
                
                var tileType = ServerGameState.WorldTiles[xs, ys].Ground;
                if (tileType is not (GroundType.Tilled or GroundType.TilledWithWater)) continue;
                
                var testTile = new Point(xs, ys);
                
                // Tiles that are already wet are still listed and refreshed, so their crops get
                // watered again.
                ReUseTilePositionsList.Add(testTile);
                
                if (tileType == GroundType.Tilled)
                {
                    //Water the tile if its not already watered
                    WorldTilesServerController.SetTile(testTile, GroundType.TilledWithWater);
                }
                
                ServerGameState.WetFarmlands[testTile] = farmlandStatus;
                
                //Water the crop if appilicable
                if (ServerGameState.Crops.TryGetValue(testTile, out var crop))
                {
                    CropServerController.WaterCrop(crop);
                }
            }
        }
    }

    /// <summary>
    /// Called when a crop finishes growing. It leaves the growing set, optionally changes the
    /// tile's structure, and for crops that spawn an entity it is removed and replaced by a prop in
    /// the outside world.
    /// </summary>
    public static void CropGrown(CropServerModel crop)
    {
        ServerRunState.GrowingCrops.Remove(crop.TilePosition);
        
        if (crop.CropData.SetStructureTypeOnComplete is { } structureType)
        {
            WorldTileServerManager.FillRectangle(new Rectangle(crop.TilePosition, new Point(1,1)), null, structureType);
        }

        if (!crop.CropData.SpawnEntityOnComplete)
            return;
        
        //Remove crop, and spawn entity to take its place
        if (!CropServerController.RemoveCrop(crop.TilePosition))
            return;
        
        CropServerService.SendRemoveCrop(crop, false);
        
        var position = crop.TilePosition.ToVector3Xy() * FarmGame.WORLD_TILE_SIZE + (Vector3)crop.CropData.EntitySpawnOffset;
        // The X and Y offsets use different coordinate inputs (XOR 3), so the two nudges are drawn
        // separately. One is subtracted from each value to centre the nudge around the spawn
        // point.
        position.X += TileRandomHelper.Instance.Next(3, crop.TilePosition.X, crop.TilePosition.Y) - 1;
        position.Y += TileRandomHelper.Instance.Next(3, crop.TilePosition.X ^ 3, crop.TilePosition.Y ^ 3) - 1;
        
        EntityServerManager.SpawnEntity(new SpawnEntityArgs()
        {
            BaseId = crop.CropData.SpawnedEntity,
            Position = position,
            Direction = 0f,
            Id = Guid.NewGuid(),
            WorldId = ServerRunState.OutsideWorld.Id,
            EntityType = EntityType.Prop
        });
    }

    /// <summary>
    /// Removes the crop from server state only; no tile change and no client message.
    /// </summary>
    public static bool ClearCrop(Point tile)
    {
        return CropServerController.RemoveCrop(tile);
    }
}
