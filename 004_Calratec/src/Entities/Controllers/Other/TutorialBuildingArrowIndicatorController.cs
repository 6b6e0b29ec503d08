/*
 * A bobbing arrow for the blacksmith tutorial. It is hidden while the current blacksmith
 * building's "furnace" parameter is "on", and otherwise moves up and down by 2 every 0.3 of
 * accumulated Timer.
 */
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.Particle;
using Calratec.Database;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Helpers;

namespace Calratec.Entities.Controllers.Other;

public class TutorialBuildingArrowIndicatorController : AbstractController
{
    private const float TickRate = 0.3f;
    private const float OffsetAmount = 2f;
    public override void EntityInitialize()
    {
        // At initialization the arrow can only be hidden here. Update's check can show it again
        // later.
        if (GameModels.TempState.CurrentlyUpdatingBuilding != null
            && GameModels.TempState.CurrentlyUpdatingBuilding.Model.BuildingTypeId == "blacksmith"
            &&GameModels.TempState.CurrentlyUpdatingBuilding.Model.Parameters.TryGetValue("furnace", out var furnace))
        {
            if (furnace == "on")
            {
                Entity.Visible = false;
            }
        }
    }
    
    /// <summary>
    /// True means the next tick raises the arrow and false means it lowers it.
    /// </summary>
    private bool _isOffset = true;

    private void CheckVisibleStatus()
    {
        // Visibility changes only while a blacksmith building is current; otherwise it keeps its
        // last value.
        if (GameModels.TempState.CurrentlyUpdatingBuilding != null
            && GameModels.TempState.CurrentlyUpdatingBuilding.Model.BuildingTypeId == "blacksmith")
        {
            if (GameModels.TempState.CurrentlyUpdatingBuilding.Model.Parameters.TryGetValue("furnace", out var furnace)
                && furnace == "on")
            {
                Entity.Visible = false;
            }
            else
            {
                Entity.Visible = true;
            }
        }
    }

    public override void Update(GameTime gameTime)
    {
        CheckVisibleStatus();
        // A hidden arrow does not advance Timer, so bobbing resumes where it stopped.
        if(!Entity.Visible) return;
        Timer += Entity.Fdt;
        if (Timer >= TickRate)
        {
            // Alternating +2 and -2 toggles between two heights. For example, Z goes from 10 to 12
            // at Timer 0.3, then back to 10 after the next 0.3.
            Entity.PositionZ += _isOffset ? OffsetAmount : -OffsetAmount;
            _isOffset = !_isOffset;
            Timer = 0f;
        }
    }
}
