/*
 * Links an InternalResourceStorageModel to the Building that owns it. The constructor goes through
 * UpdateFromModelAndBuilding, so first setup and later refreshes assign both fields the same way
 * and replace them together.
 */
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Constructions;
using ObteRa.MessageModels.Citizens;
using ObteRa.Models;
using Microsoft.Xna.Framework.Graphics;
using Shared.Models;

namespace Calratec.GameModels.Models;

public class InternalResourceStorage
{
    public InternalResourceStorageModel Model;
    public Building OwnerBuilding;

    public InternalResourceStorage(InternalResourceStorageModel model, Building ownerBuilding)
    {
        UpdateFromModelAndBuilding(model, ownerBuilding);
    }

    public void UpdateFromModelAndBuilding(InternalResourceStorageModel model, Building ownerBuilding)
    {
        Model = model;
        OwnerBuilding = ownerBuilding;
    }

    public void UpdateFromUpdateMessage(UpdateCitizenMessage update)
    {
    }
}
