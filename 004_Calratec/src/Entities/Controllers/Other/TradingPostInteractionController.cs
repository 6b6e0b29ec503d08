/*
 * An interaction area for a trading post. It captures the building id at initialization and offers
 * interaction only to entities inside its shape's bounding box, shifted by the current building
 * offset. On interact it opens the trading post window, anchored to that box grown by 4.
 */
using System;
using System.Linq;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Models;
using Shared.Models.Interaction;

namespace Calratec.Entities.Controllers.Other;

public class TradingPostInteractionController : AbstractController
{
    private Guid? _buildingId = null;
    private Vector3 _buildingOffset = Vector3.Zero;
    
    public override void EntityInitialize()
    {
        if(GameModels.TempState.CurrentlyUpdatingBuilding == null) return;
        // If no building is in TempState at initialization, the id stays null and OnInteract only
        // warns.
        _buildingId = GameModels.TempState.CurrentlyUpdatingBuilding.Model.Id;
    }
    
    public override Interaction? GetInteraction(EntityWrapper otherEntity)
    {
        // _buildingOffset is refreshed in Update, so it is zero until the first Update runs. The
        // offset is converted to screen space before being added to the 2D position.
        var boundingBox = Entity.Shape.GetBoundingBoxRectangle(Entity.Position2 + _buildingOffset.ToScreenSpace());
        
        if(!boundingBox.Contains(otherEntity.Position2)) return null;
        return base.GetInteraction(otherEntity);
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        if (!_buildingId.HasValue)
        {
            WarningHelper.Warning("TradingPostInteractionController: Building ID is not set");
            return;
        }
        var boundingBox = Entity.Shape.GetBoundingBoxRectangle(Entity.Position2 + _buildingOffset.ToScreenSpace());
        // Grows the box by 4 on each axis before it is passed as the window anchor.
        boundingBox.Inflate(4, 4);
        CandideUI.PlayerUi.ShowTradingPostWindow(_buildingId.Value, boundingBox);
    }

    public override void Update(GameTime gameTime)
    {
        // Reads the shared building offset every frame so the bounding boxes track it.
        _buildingOffset = GameModels.TempState.CurrentlyUpdatingBuildingOffset;
    }
}
