/*
 * Chest bound to one inventory of a building. During initialization, the "type" parameter picks
 * either the storage inventory or the output inventory of the building currently being updated.
 * Interacting plays an open sound and shows the storage UI for that inventory.
 */
using Calratec.CalratecUI;
using Calratec.GameModels;
using Calratec.GameModels.Models.Constructions;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Attributes;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Models.Entities;
using Shared.Models.Interaction;
using System;
using Shared;
using Shared.Messages;
using System.Text.Json;
using DorleZa.Shared;
using DorleZa.Shared.Models;
using ObteRa.Models;
using Calratec.CandideUI;

namespace Calratec.Entities.Controllers.Other;

[ControllerParameter("style", ChestStyle.None)]
[ControllerParameter(typeof(IOStorageType), "type", IOStorageType.Storage)]
public class ItemStorageController : ChestController
{
    private IOStorageType _storageType;

    public override void EntityInitialize()
    {
        base.EntityInitialize();
        _storageType = Parameters.GetEnum("type", IOStorageType.Storage);
        
        // The id is null when no building is being updated, and then InventoryId keeps whatever
        // the base chest set. A type other than Storage or Output throws.
        var id = _storageType switch
        {
            IOStorageType.Storage => TempState.CurrentlyUpdatingBuilding?.Model.StorageInventoryId,
            IOStorageType.Output => TempState.CurrentlyUpdatingBuilding?.Model.OutputInventoryId,
            _ => throw new ArgumentOutOfRangeException()
        };
        if (id is not null) InventoryId = id.Value;
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        // Ignored while a player is already using this chest.
        if (IsPlayerUsingChest) return;
        SoundPlayer.Play3DEventOneShot(SoundList.Items_chests_chest_open, Entity.Position, 1f, 1f);
        PlayerUi.ShowItemStorage(InventoryId, Entity, closeDistance: 40);
    }
}
