/*
 * Makes an object lootable. Local interaction, or the server setting state 1, removes its
 * interactable flag. It then moves to the last column of its current sprite-sheet row, for example
 * from frame 6 to frame 7 with four columns.
 */
using Calratec.Entities.Controllers.Other;
using DorleZa.Shared;
using Shared.Entity;
using Shared.Entity.Components;

namespace Calratec.Entities.Controllers.BarbequeController;

public class HarvestableObjectController : VariableTextureController
{
    public override void OnInteract(EntityWrapper otherEntity)
    {
        SetLooted();
    }

    public override void OnServerSetState(int state)
    {
        base.OnServerSetState(state);

        if (State == 1)
        {
            SetLooted();
        }
    }

    private void SetLooted()
    {
        Entity.MaskRef.RemoveFlag(Component.Interactable);
        
        var columnCount = Entity.SpriteSheet.ColumnCount;
        var currentRow = Entity.Frame / columnCount;

        Entity.Frame = currentRow * columnCount + (columnCount - 1);
    }
}
