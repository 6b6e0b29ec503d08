/*
 * Opens the storage inventory of the building being updated when the entity is created. The id is
 * read once at initialization, and interaction does nothing if that building had no storage
 * inventory.
 */
using System;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Shared;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Helpers;
using Shared.Models.Construction;
using Shared.Models.Interaction;
using Yarn;

namespace Calratec.Entities.Controllers.Other;

public class BuildingStorageController : AbstractController
{
    private Guid? _inventoryId;

    public override void EntityInitialize()
    {
        _inventoryId = TempState.CurrentlyUpdatingBuilding?.Model.StorageInventoryId;
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        if (_inventoryId != null)
        {
            CandideUI.PlayerUi.ShowItemStorage(_inventoryId.Value, Entity, 40);   
        }
    }
}
