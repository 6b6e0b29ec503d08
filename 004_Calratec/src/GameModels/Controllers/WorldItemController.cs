/*
 * Mirrors items lying in the world in GameState.WorldItems, each wrapped with its icon and a
 * drop-shadow flag. Looting moves an item into GameState.LootedWorldItems under its own id. A full
 * take removes the item. A partial take lowers the item's stack and records a copy holding the
 * amount taken. Items also leave through explicit removal, forgetting a chunk, cleanup and full
 * sync.
 */
using DorleZa.Shared.Models;
using ObteRa.ServerServices;
using ObteRa.SimulationModels;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Citizens;
using Calratec.GameModels.Models.Items;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.Database;
using Shared.Data;
using Shared.Models;
using Shared.Models.Items;

namespace Calratec.GameModels.Controllers;

public static class WorldItemController
{
    public static void SyncFullGameState(GetFullGameStateResponse model)
    {
        GameState.WorldItems.Clear();
    }

    public static void SpawnWorldItem(WorldItemModel worldItemModel)
    {
        // Missing item data or a missing icon falls back to the placeholder, so spawning never
        // fails on an unknown DataId.
        var itemData = ItemDataBase.GetItemDataOrMissing(worldItemModel.DataId);
        var icon = IconDataBase.GetIconOrMissing(itemData.Icon);

        // Only items with an instance id cast a shadow, except furniture, which always does.
        bool dropShadow = worldItemModel.ItemInstanceId.HasValue;

        if (worldItemModel.Type == WorldItemModel.WorldItemType.Furniture)
        {
            //Overwritting the preview icon of the item, by an icon you know is furniture
            icon = IconDataBase.GetIconOrMissing("furniture_frame");
            dropShadow = true;
        }

        // The indexer replaces an existing entry with the same id.
        GameState.WorldItems[worldItemModel.Id] = new ClientWorldItemModel()
        {
            WorldItem = worldItemModel,
            DropShadow = dropShadow,
            Icon = icon
        };
    }

    public static void RemoveWorldItem(Guid worldItemId)
    {
        GameState.WorldItems.Remove(worldItemId);
    }

    public static void CleanUp()
    {
        GameState.WorldItems.Clear();
    }

    public static void ForgetWorldItems(RectangleF chunkWorldRectangle)
    {
        foreach(var (id,worlditem) in GameState.WorldItems)
        {
            // Each item's position is tested in 2D against the chunk rectangle, and items inside
            // it are dropped.
            if (chunkWorldRectangle.Contains(worlditem.WorldItem.Position.ToVector2()))
            {
                RemoveWorldItem(id);
            }
        }
    }
    public static void LootWorldItem(Guid worldItemId, Guid lootingEntityId, int stackCountRemaining)
    {
        // The event for the player is still sent for an unknown item, but with an empty payload
        // instead of a DataId.
        if (!GameState.WorldItems.TryGetValue(worldItemId, out var w))
        {
            //Don't throw an exception, this was mostly created because people walks away which is natural, its not a duplicate.
            if (lootingEntityId == Globals.Game.Player.Id)
            {
                Globals.Game.ClientEventBusManager.SendEvent("world-item-looted", string.Empty);
            }
            return;
        }
        var worldItemModel = w.WorldItem;
        if (lootingEntityId == Globals.Game.Player.Id)
        {
            Globals.Game.ClientEventBusManager.SendEvent("world-item-looted", worldItemModel.DataId);
        }

        IconData icon;
        if (worldItemModel.Type == WorldItemModel.WorldItemType.Furniture)
        {
            // Uses the same furniture icon that spawning shows.
            icon = IconDataBase.GetIconOrMissing("furniture_frame");
        }
        else
        {
            icon = IconDataBase.GetIconOrMissing(ItemDataBase
                .GetItemDataOrMissing(worldItemModel.DataId).Icon);
        }

        // Starts as the whole stack; it stays that way for a full take and is reduced to the taken
        // part for a partial one.
        int lootedAmount = worldItemModel.StackCount;
        // A remaining count of zero or less means everything was taken, so the item leaves
        // WorldItems.
        if (stackCountRemaining <= 0)
        {
            GameState.WorldItems.Remove(worldItemId);
            GameState.LootedWorldItems[worldItemId] = new LootedWorldItemModel()
                {
                    WorldItem = worldItemModel,
                    LootingEntityId = lootingEntityId,
                    LootingTimer = 0,
                    StartingPosition = worldItemModel.Position,
                    LootedAmount = lootedAmount,
                    Icon = icon
                };
        }
        else
        {
            //Amount is reduced
            worldItemModel.StackCount = stackCountRemaining;

            //Amount lost
            lootedAmount -= stackCountRemaining;

            // For a stack of 10 with 3 remaining, the world item keeps 3, and this copy gets 7 and
            // a fresh Id.
            var worldItemFakeNew = new WorldItemModel()
            {
                Position = worldItemModel.Position,
                DataId = worldItemModel.DataId,
                ItemInstanceId = worldItemModel.ItemInstanceId,
                StackCount = lootedAmount,
                DisplayNameOverride = worldItemModel.DisplayNameOverride,
                FloorHeight = worldItemModel.FloorHeight,
                Id = Guid.NewGuid(),
                InRest = worldItemModel.InRest,
                Type = worldItemModel.Type,
                Velocity = worldItemModel.Velocity,
            };

            // The entry is keyed by the original id, so a second partial loot of the same item
            // overwrites the earlier entry.
            GameState.LootedWorldItems[worldItemId] = new LootedWorldItemModel()
                {
                    WorldItem = worldItemFakeNew, 
                    LootingEntityId = lootingEntityId,
                    LootingTimer = 0,
                    StartingPosition = worldItemModel.Position,
                    LootedAmount = lootedAmount,
                    Icon = icon
                };
        }
    }

    /// <summary>
    /// Ids that are not in WorldItems are skipped silently.
    /// </summary>
    public static void MoveWorldItems(List<(Guid modelId, Vector3 pos)> worldItemModels)
    {
        foreach (var (modelId, pos) in worldItemModels)
        {
            if (GameState.WorldItems.TryGetValue(modelId, out var clientWorldItem))
            {
                clientWorldItem.WorldItem.Position = pos;
            }
        }
    }
}
