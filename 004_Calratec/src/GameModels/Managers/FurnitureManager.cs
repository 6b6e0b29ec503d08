/*
 * Handles placing, picking up and restyling furniture entities for the local player. Placement is
 * optimistic. The entity is spawned and the owned amount reduced at once, then the request is
 * sent, and a rejection or error rolls both back. Pickups add the amounts the server reports, and
 * style changes are sent to the server and only redrawn locally when the prefab stays the same.
 * SyncFurnitureStyle applies frames coming from elsewhere, after checking that the entity's prefab
 * still matches.
 */
using System;
using Microsoft.Xna.Framework;
using ObteRa.MessageModels.Equipment;
using ObteRa.MessageModels.Furniture;
using Calratec.CandideUI;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Services;
using Calratec.Sound;
using Shared.Data.Furniture;
using Shared.Entity;
using Shared.Helpers;
using Shared.Inventory.DeltaModels;
using Shared.Text;
using Calratec.Graphics;
using Calratec.Multiplayer.Models;
using DorleZa.Shared.Helpers;

namespace Calratec.GameModels.Managers;

public static class FurnitureManager
{
    /// <summary>
    /// Returns without doing anything if the id is unknown or the player owns none of it.
    /// </summary>
    public static void TryPlaceFurniture(string furnitureId, Vector3 placingPosition, int rotation, int alternate, int style)
    {
        if (!FurnitureDataBase.DataMap.TryGetValue(furnitureId, out var routerFurnitureData))
        {
            return;
        }

        if (!PlayerGameState.FurnitureAmounts.TryGetValue(furnitureId, out var amount))
        {
            return;
        }

        if (amount <= 0)
        {
            return;
        }

        var entityId = Guid.NewGuid();
        
        // Rotations is indexed by rotation and then alternate; the chosen style lists candidate
        // frames.
        var rotationData = routerFurnitureData.Rotations[rotation][alternate];
        EntityWrapper entity = EntityController.SpawnEntityBase(rotationData.BasePrefabGuid, placingPosition, entityId, GameState.CurrentWorld.Id);
        if (entity == null)
        {
            return;
        }

        var styleFrames = rotationData.Styles[style];
            
        // The frame is picked from the new entity id, so the server can derive the same frame from
        // the same id.
        entity.Frame = styleFrames[EntityHelper.GetEntityIdBasedRandom(entityId, styleFrames.Length)];

        FurnitureGameStateController.ModifyFurnitureAmount(furnitureId, -1);
            
        // The locally generated entityId is sent along, so a successful response needs no further
        // work here.
        FurnitureService.Send_GetTryPlaceFurniture(furnitureId, placingPosition, rotation, alternate, style, entityId, response =>
        {
            if (response.Success)
            {
                // We will successfully place. Handle FurnitureRoot update when Furniture is created locally in EntityController
                return;
            }

            BadPlaceCancel();
        }, (errorCode) =>
        {
            BadPlaceCancel();
        });
        
        // Restores the decremented amount and forgets the locally spawned entity if it still
        // exists.
        void BadPlaceCancel()
        {
            FurnitureGameStateController.ModifyFurnitureAmount(furnitureId, 1);

            if (!GameState.Entities.TryGetValue(entityId, out var entityToForget))
            {
                return;
            }
            
            // Force forget entity
            EntityController.ForgetEntity(entityToForget, new EntityRemoveInfo()
            {
                RemoveType = EntityRemoveType.Furniture
            });
        }
    }
    /// <summary>
    /// Bulk pickup plays a sound and shows floating text for each picked-up furniture type; the
    /// single-entity version below does neither. Errors are ignored in both.
    /// </summary>
    public static void PickupFurniture(Guid[] entityIds)
    {
        FurnitureService.Send_GetPickupFurniture(null, entityIds, response =>
        {
            SoundPlayer.PlayEventOneShot("event:/buildings/furniture_remove");
            foreach (var (furnitureId, amount) in response.PickedUp)
            {
                FurnitureGameStateController.ModifyFurnitureAmount(furnitureId, amount); 
                SpawnFurniturePickupText(furnitureId, amount, Globals.Game.Player.Position.ToScreenSpace());
            }
        }, _ =>
        {
        });
    }
    
    public static void PickupFurniture(Guid entityId)
    {
        FurnitureService.Send_GetPickupFurniture(entityId, null, response =>
        {
            foreach (var (furnitureId, amount) in response.PickedUp)
            {
                FurnitureGameStateController.ModifyFurnitureAmount(furnitureId, amount); 
            }
        }, _ =>
        {
        });

    }

    /// <summary>
    /// The request is sent first. When the target rotation uses a different prefab, the frame is
    /// left alone here.
    /// </summary>
    public static void ChangeFurnitureStyle(EntityWrapper entity, FurnitureData furnitureData, int currentRotation, int currentAlternate, int rotation, int alternate, int style)
    {
        FurnitureService.Send_FurnitureChangeStyle(entity.Id, rotation, alternate, style);

        // Prepare frame update only if currently used prefab isn't different
        var currentRotationData = furnitureData.Rotations[currentRotation][currentAlternate];
        var rotationData = furnitureData.Rotations[rotation][alternate];
        if (currentRotationData.BasePrefabGuid == rotationData.BasePrefabGuid)
        {
            var furnitureStyle = rotationData.Styles[style];
            entity.Frame = furnitureStyle[EntityHelper.GetEntityIdBasedRandom(entity.Id, furnitureStyle.Length)];
        }
    }

    public static void SyncFurnitureStyle(Guid entityId, int rotation, int alternate, int frame)
    {
        // Entity doesn't exist anymore.
        if (!GameState.Entities.TryGetValue(entityId, out var furnitureEntity))
        {
            return;
        }
        
        // The furniture id is looked up from the entity's current prefab and frame, before the
        // frame is changed.
        if (!FurnitureDataBase.TryGetFurnitureIdFromEntity(furnitureEntity.BaseGuid, furnitureEntity.Frame, out var furnitureId))
        {
            return;
        }
        
        if (!FurnitureDataBase.DataMap.TryGetValue(furnitureId, out var router))
        {
            return;
        }

        var rotationData = router.Rotations[rotation];

        if (alternate < 0 || alternate >= rotationData.Length)
        {
            return;
        }
        
        // A frame is applied only when the entity still uses the prefab for that rotation and
        // alternate, so a frame is never put on the wrong prefab.
        if (rotationData[alternate].BasePrefabGuid != furnitureEntity.BaseGuid)
        {
            return;
        }
        
        furnitureEntity.Frame = frame;
    }
    
    /// <summary>
    /// Nothing is shown for an unknown furniture id or a blank translated name. The text is drawn
    /// at the player's screen position with the furniture id and amount.
    /// </summary>
    public static void SpawnFurniturePickupText(string furnitureId, int amount, Vector2 position)
    {
        if (!FurnitureDataBase.DataMap.TryGetValue(furnitureId, out var data))
        {
            return;
        }

        var s = data.DisplayNameKey.GetTranslation();

        if (string.IsNullOrWhiteSpace(s))
        {
            return;
        }

        var textColor = StyleHelper.TextYellowColor;
            
        FloatingTextSystem.AddNewFloatText(s, 
            Globals.Game.Player.Position.ToScreenSpace(),
            textColor, furnitureId, amount, scale: 0.35f, speedMultiplier: 0.75f);
    }
}
