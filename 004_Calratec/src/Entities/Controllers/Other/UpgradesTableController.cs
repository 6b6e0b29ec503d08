/*
 * Opens the upgrade interface for the town that owns a building. The building id is captured when
 * the entity initializes; interacting resolves the building, then its town, and then switches
 * modes.
 */
using Calratec.PlayerMode;
using DorleZa.Shared.Attributes;
using Calratec.Sound;
using Shared.Entity;

namespace Calratec.Entities.Controllers.Other;

public class UpgradesTableController : Shared.Entity.Base.AbstractController
{
    private Guid? _buildingId;

    public override void EntityInitialize()
    {
        if (GameModels.TempState.CurrentlyUpdatingBuilding == null) return;
        _buildingId = GameModels.TempState.CurrentlyUpdatingBuilding.Model.Id;
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        // Each failed lookup ends the interaction without switching modes.
        if (!GameModels.GameState.TryGetBuilding(_buildingId, out var building)) return;
        if (!building.Model.TownId.HasValue) return;
        if (!GameModels.GameState.TryGetTown(building.Model.TownId.Value, out var town)) return;
        
        // The town and workbench are set on the manager before it becomes the active mode.
        BigModeManager.Instance.Town = town.Model;
        BigModeManager.Instance.WorkbenchEntity = Entity;
        Globals.Game.SetModeManager(BigModeManager.Instance);
        
        SoundPlayer.PlayEventOneShot("event:/interface/open_table", 1f, 1f);
    }
}
