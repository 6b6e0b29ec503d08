/*
 * Answers which entities belong to players and lists players in an ImGui debug tree. Each player
 * lookup scans GameState.PlayerCharacters.Values and compares the entity's Id with each
 * character's EntityId, so cost grows with the number of players. The local player is identified
 * through GameState.LocalPlayer instead. CreateImGui has to run inside an active ImGui frame.
 */
using DorleZa;
using Calratec.GameModels;
using Calratec.GameModels.Models.Items;
using ImGuiNET;
using Shared;
using Shared.Entity;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Calratec.Multiplayer
{
    public static class PlayerHelper
    {
        public static void CreateImGui()
        {
            foreach (var player in GameState.PlayerCharacters.Values)
            {
                // TreePop is called only when TreeNode reports the node open, keeping ImGui's push
                // and pop calls paired.
                if (ImGui.TreeNode($"{player.Character.Name} - {player.Character.Name}"))
                {
                    ImGui.Text($"Id: {player.Character.EntityId}");
                    ImGui.Text($"Position: {player.Character.Position}");
                    ImGui.Text($"WorldId: {player.Character.WorldId}");
                    ImGui.Text($"Dead: {player.Dead}");
                    ImGui.Text($"Entity Id: {player.Character.Name}");
                    // The animation state line is skipped for players that have no controller.
                    if (player.Controller != null)
                        ImGui.Text($"Animation State: {player.Controller.AnimationStateMachine.CurrentState.StateName}");
                    ImGui.TreePop();
                }
            }
        }

        /// <summary>
        /// NotNullWhen(true) lets callers use the entity without a further null check after a true
        /// result.
        /// </summary>
        public static bool IsLocalPlayer([NotNullWhen(true)] EntityWrapper? entity)
        {
            if (entity == null)
            {
                return false;
            }

            // Removed entities and those with a default Id are rejected before any id comparison.
            if (entity.Removed)
            {
                return false;
            }

            if (entity.Id == default)
            {
                return false;
            }
            // Only the local player's EntityId is compared; the PlayerCharacters table is not
            // consulted.
            if (GameState.LocalPlayer.Character.Character.EntityId != entity.Id)
            {
                return false;
            }

            return true;
        }

        public static bool IsOtherPlayer([NotNullWhen(true)] EntityWrapper? entity)
        {
            if (entity == null)
            {
                return false;
            }

            if (entity.Removed)
            {
                return false;
            }

            if (entity.Id == default)
            {
                return false;
            }
            // The local entity is excluded first, so a true result means a match against some
            // other entry in PlayerCharacters.
            if (GameState.LocalPlayer.Character.Character.EntityId == entity.Id)
            {
                return false;
            }

            foreach (var player in GameState.PlayerCharacters.Values)
            {
                if (entity.Id == player.Character.EntityId)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsPlayer([NotNullWhen(true)] EntityWrapper? entity)
        {
            if (entity == null)
            {
                return false;
            }

            if (entity.Removed)
            {
                return false;
            }

            if (entity.Id == default)
            {
                return false;
            }

            // Unlike IsLocalPlayer, the local player counts here only if its character is in
            // PlayerCharacters.
            foreach (var player in GameState.PlayerCharacters.Values)
            {
                if (entity.Id == player.Character.EntityId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// No Removed or default-Id check is made here. The result is null for a null entity, when
        /// no player matches, or when the player's equipment inventory is not in
        /// GameState.ActiveInventories.
        /// </summary>
        public static SimpleInventory? GetPlayerEquipment(EntityWrapper? entity)
        {
            if (entity == null)
            {
                return null;
            }

            foreach (var player in GameState.PlayerCharacters.Values)
            {
                if (entity.Id == player.Character.EntityId)
                {
                    Guid equipId = player.Character.CharacterInventoryModel.EquipmentInventoryId;

                    if (!GameState.ActiveInventories.TryGetValue(equipId, out var equip))
                    {
                        return null;
                    }

                    return equip;
                }
            }

            return null;
        }
    }
}
