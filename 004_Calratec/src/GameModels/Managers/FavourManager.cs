/*
 * Keeps the client's copy of player favours in step with the server and decides whether the local
 * player may unlock a favour. Unlock rules walk the favour grid from its first row through favours
 * the player already holds. Server syncs overwrite or clear favour points, set or remove the
 * static character flags linked to favours, and then notify SkillsManager. They also recalculate
 * auras and equipment-related player flags.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Equipment;
using ObteRa.MessageModels.Favour;
using ImGuiNET;
using Calratec.CandideUI;
using Calratec.GameModels.Services;
using Calratec.Graphics;
using Calratec.Multiplayer.Models;
using Shared.Data;
using Shared.Entity;
using Shared.Helpers;
using Shared.Inventory.DeltaModels;
using Shared.Models.Items;
using Shared.Models.Player;
using Shared.Text;

namespace Calratec.GameModels.Managers;

public static class FavourManager
{
    /// <summary>
    /// True only when the favour exists, the local player is found, the favour is reachable in the
    /// grid with at least one point to spend, and it is not already held.
    /// </summary>
    public static bool CanUnlockFavour(string favourId)
    {
        if (!FavourDataBase.TryGetFavour(favourId, out var favour))
        {
            return false;
        }

        if (!GameState.TryGetPlayerFromCharacterId(GameState.LocalPlayer.EntityId, out var character))
        {
            return false;
        }

        if (!IsFavourAvailable(favour))
        {
            return false;
        }

        return !character.Character.Skills.Favours.ContainsKey(favourId);
    }

    public static void CreateImgui()
    {
    }
    
    /// <summary>
    /// Applies server data, so sendMessage is false. The delta passed to SkillsManager is points
    /// before minus points after: 5 before and 3 after gives 2.
    /// </summary>
    public static void SynchUpdateFavoursAndCurrentFavourPoints(Guid characterId, (string, int)[] updatedFavours, int newCurrentFavourPoints)
    {
        if (!GameState.TryGetPlayerFromCharacterId(characterId, out ClientPlayerCharacter character))
        {
            return;
        }
        
        foreach (var (favourId, points) in updatedFavours)
        {
            // Points are overwritten, not added, and a favour's flag is applied again on every
            // update.
            character.Character.Skills.Favours[favourId] = points;
            
            if (FavourDataBase.TryGetFavour(favourId, out var favour))
            {
                ApplyFavourFlag(character, favour);
            }
        }

        int currentPointsBeforeResync = character.Character.Skills.CurrentFavourPoints;
        
        character.Character.Skills.CurrentFavourPoints = newCurrentFavourPoints;
        
        OnFavoursChanged(character.Entity, character.Character);
        SkillsManager.OnFavourChanged(character.Character, currentPointsBeforeResync - newCurrentFavourPoints, sendMessage: false);
    }

    /// <summary>
    /// Aura recalculation is skipped for an entity that is missing or removed; equipment flags
    /// still refresh as long as both equipment inventories are active.
    /// </summary>
    private static void OnFavoursChanged(EntityWrapper playerEntity, PlayerCharacterModel character)
    {
        // Skip recalculate state if null (was probably not spawned yet)
        if (playerEntity != null && !playerEntity.Removed)
        {
            SharedEntityAuraManager.CalculateState(playerEntity);   
        }

        if (GameState.TryGetActiveInventory(character.CharacterInventoryModel.EquipmentInventoryId, out var playerEquipment)
            && GameState.TryGetActiveInventory(character.CharacterInventoryModel.SecondaryEquipmentInventoryId, out var playerSecondaryEquipment))
        {
            InventoryHelper.SlotsFilterEquipment_SetSpecialPlayerFlags(character, playerEquipment.Model, playerSecondaryEquipment.Model);       
        }
        else
        {
            WarningHelper.Warning($"{nameof(OnFavoursChanged)}: Failed to retrieve equipment and secondary equipment");
        }
    }
    
    private static void ApplyFavourFlag(ClientPlayerCharacter character, FavourData favour)
    {
        if (!string.IsNullOrEmpty(favour.FlagId))
        {
            // Favour flags are static and replace any flag already stored under the same id.
            character.Character.Flags[favour.FlagId] = new CharacterFlag
            {
                IsStatic = true,
                Value1 = favour.FlagValue1,
                Value2 = favour.FlagValue2
            };
        }
    }

    /// <summary>
    /// A favour is reachable if it is in the first row, or if it is a next unlock of a held favour
    /// reached through a chain of held favours. For example, with first row [A], A holds next [B]
    /// and B holds next [C]: C is available only once A and B are held. The check does not test
    /// whether the favour itself is already held.
    /// </summary>
    public static bool IsFavourAvailable(FavourData favour)
    {
        if (SharedDataSetup.FavourGridFirstRow.Count == 0)
        {
            return false;
        }

        if (SharedDataSetup.FavourGrid.Keys.Count == 0)
        {
            return false;
        }
        
        var unlockedFavours = GameState.LocalPlayer.Character.Character.Skills.Favours;
        
        bool Search(string favourId)
        {
            var currentCell = SharedDataSetup.FavourGrid[favourId];
            foreach (var nextUnlock in currentCell.NextUnlockIds)
            {
                if (nextUnlock == favour.Id)
                {
                    return true;
                }

                // Recursion goes only through held favours, so the walk stops at the first favour
                // the player has not unlocked.
                if (unlockedFavours.ContainsKey(nextUnlock))
                {
                    if (Search(nextUnlock))
                    {
                        return true;
                    }   
                }
            }

            return false;
        }

        bool contains = false;
        
        foreach (var startId in SharedDataSetup.FavourGridFirstRow)
        {
            if (startId == favour.Id)
            {
                contains = true;
                break;
            }else if (unlockedFavours.ContainsKey(startId))
            {
                if (Search(startId))
                {
                    contains = true;
                    break;
                }
            }
        }

        if (!contains)
        {
            return false;
        }

        // Reachability is not enough; at least one unspent point is also required.
        return GameState.LocalPlayer.Character.Character.Skills.CurrentFavourPoints >= 1;
    }

    public static void UnlearnAllFavours()
    {
        FavourService.Send_UnlearnAllFavours();
    }

    public static void SynchRemoveFavours(RemoveFavoursMessage msg)
    {
        if (!GameState.TryGetPlayerFromCharacterId(msg.CharacterId, out ClientPlayerCharacter character))
        {
            return;   
        }

        // Create a temporary list to store the keys
        var toRemove = new List<string>();
    
        // Keys are collected first because the dictionary cannot be changed while it is being
        // enumerated.
        foreach (var (favourId, points) in character.Character.Skills.Favours)
        {
            if (FavourDataBase.TryGetFavour(favourId, out var favour) && !string.IsNullOrEmpty(favour.FlagId))
            {
                character.Character.Flags.Remove(favour.FlagId);
            }
        
            toRemove.Add(favourId); // Store keys in the list
        }

        // Remove all stored keys
        foreach (var favourId in toRemove)
        {
            character.Character.Skills.Favours.Remove(favourId);

            // Each removed favour refunds exactly one point, whatever points value it held, and
            // toRemove.Count tells SkillsManager the same total.
            character.Character.Skills.CurrentFavourPoints++;
        }

        SkillsManager.OnFavourChanged(character.Character, toRemove.Count, sendMessage: false);
        OnFavoursChanged(character.Entity, character.Character);
    }
}
