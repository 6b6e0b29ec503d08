using Calratec.Database;
using DorleZa.Shared.Graphics;
using ObteRa.Models.WorkOrders;
using Shared.Data;
using Shared.Data.DataModels;

namespace Calratec.GameModels.Models.Jobs;

/// <summary>
/// A work order in a job's queue, with the icon of what it makes. IsSetForDeletion marks an order
/// the player removed while the UI still shows it fading out.
/// </summary>
public class WorkOrder
{
    public WorkOrderModel Model;
    public IconData IconData;
    public bool IsSetForDeletion;

    public static WorkOrder FromModel(WorkOrderModel model)
    {
        var recipe = WorkRecipeDataBase.GetRecipeOrMissing(model.RecipeId);
        string? iconId = recipe.Icon;
        if (iconId == null && recipe.Output.Type == WorkOrderType.Item)
        {
            iconId = ItemDataBase.GetItemDataOrMissing(recipe.Output.CraftedId).Icon;
        }

        return new WorkOrder
        {
            Model = model,
            IconData = IconDataBase.GetIconOrMissing(iconId)
        };
    }
}
