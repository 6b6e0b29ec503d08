/*
 * Workbench table that records its building during initialization. Interacting opens the town's
 * logistics view. It looks up the building, the building's town id and the town, then puts the
 * town and this entity into BigModeManager before switching to that manager's Logistics sub-mode.
 */
using System;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Models.Constructions;
using Calratec.Multiplayer;
using Calratec.PlayerMode;
using Calratec.Sound;
using Shared;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Messages;

namespace Calratec.Entities.Controllers.Other;

public class LogisticsTableController : AbstractController
{
    
    private Guid? _buildingId;

    public override void EntityInitialize()
    {
        // Stays null when the entity is not created during a building update.
        if (TempState.CurrentlyUpdatingBuilding is null) return;
        _buildingId = TempState.CurrentlyUpdatingBuilding.Model.Id;
        return;
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        // If any lookup fails, or the building has no town, interaction quietly does nothing.
        if (!GameState.TryGetBuilding(_buildingId, out var b)) return;
        if (!b.Model.TownId.HasValue) return;
        if (!GameState.TryGetTown(b.Model.TownId.Value, out var town))
            return;             

        // The town and the workbench are set before switching mode managers and entering the
        // sub-mode.
        BigModeManager.Instance.Town = town.Model;
        BigModeManager.Instance.WorkbenchEntity = Entity;
        Globals.Game.SetModeManager(BigModeManager.Instance);
        BigModeManager.Instance.EnterSubMode(SubMode.Logistics);
        SoundPlayer.PlayEventOneShot(SoundList.Interface_open_table);
    }
}
