using DorleZa.Shared.Attributes;
using Calratec.CandideUI;
using Shared;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models.Interaction;

namespace Calratec.Entities.Controllers.Other;

public class WarTableController : InteractableFurnitureController
{

    public override void OnInteract(EntityWrapper otherEntity)
    {
        // Ignored while the UI already blocks further interactions.
        if (PlayerUi.DisallowMoreInteractions)return;
        
        // A table without the crafting station component opens the window with an empty flag list.
        // It closes beyond 64, as the cauldron's does.
        PlayerUi.ShowSecondaryCraftingWindow(
            Entity.Mask.HasFlag(Component.CraftingStation) ? Entity.CraftingStationFlags : [], 
            Entity, 64);
    }
}
