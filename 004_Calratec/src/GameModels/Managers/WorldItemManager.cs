/*
 * Passes world item spawn, removal, loot and move requests straight to WorldItemController, with
 * no checks of its own. Also draws an ImGui debug list of the items in GameState.WorldItems and
 * GameState.LootedWorldItems.
 */
using Calratec.GameModels.Controllers;
using Microsoft.Xna.Framework;
using Shared.Models.Items;
using System;
using System.Collections.Generic;

namespace Calratec.GameModels.Managers
{
    public static class WorldItemManager
    {
        public static void SpawnWorldItem(WorldItemModel worldItemModel)
        {
            WorldItemController.SpawnWorldItem(worldItemModel);
        }

        /// <summary>
        /// Spawns the items one at a time, in the collection's enumeration order; an empty
        /// collection does nothing.
        /// </summary>
        public static void SpawnWorldItems(IReadOnlyCollection<WorldItemModel> worldItemModels)
        {
            foreach (var item in worldItemModels)
            {
                WorldItemController.SpawnWorldItem(item);
            }
        }

        public static void RemoveWorldItem(Guid worldItemId)
        {
            WorldItemController.RemoveWorldItem(worldItemId);
        }

        /// <summary>
        /// Prints two sections, available items and items being looted. Each line shows the data
        /// id, stack count, position, world item id and item instance id.
        /// </summary>
        public static void CreateImGui()
        {
            ImGuiNET.ImGui.Text("Available:");
            foreach (var clientItem in GameState.WorldItems.Values)
            {
                WorldItemModel worldItem = clientItem.WorldItem;
                ImGuiNET.ImGui.Text($"{worldItem.DataId} ({worldItem.StackCount}) - {worldItem.Position} - Id: {worldItem.Id} - ItemInstance: {worldItem.ItemInstanceId}");
            }

            ImGuiNET.ImGui.Text("Looting:");
            foreach (var lootedItem in GameState.LootedWorldItems.Values)
            {
                WorldItemModel worldItem = lootedItem.WorldItem;
                ImGuiNET.ImGui.Text($"{worldItem.DataId} ({worldItem.StackCount}) - {worldItem.Position} - Id: {worldItem.Id} - ItemInstance: {worldItem.ItemInstanceId}");
            }
        }


        public static void LootWorldItem(Guid worldItemId, Guid lootingEntityId, int stackCountRemaining)
        {
            WorldItemController.LootWorldItem(worldItemId, lootingEntityId, stackCountRemaining);
        }

        public static void MoveWorldItems(List<(Guid worldItemId, Vector3 targetPosition)> worldItemModels)
        {
            WorldItemController.MoveWorldItems(worldItemModels);
        }
    }
}
