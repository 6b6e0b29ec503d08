using Shared.Data.DataModels;

namespace ObteRa.Models.WorkOrders;

/// <summary>
/// An order in a job's queue to work a recipe, once or over and over: how far it got, what was
/// committed to it, and why it last could not go on.
/// </summary>
public class WorkOrderModel
{
    public Guid Id;
    public string RecipeId = string.Empty;
    public bool IsRepeatingWorkOrder;
    public float CurrentProgress;
    public float RequiredProgress;
    /// <summary>
    /// How fast CurrentProgress grows while the order is worked.
    /// </summary>
    public float ProgressVelocity;
    public CommittedWorkRecipeIngredientsModel CommittedIngredients = new() { ItemIngredients = [], ResourceAmounts = [] };
    public WorkOrderStatus LatestEvaluatedStatus;
    /// <summary>
    /// The quality that the citizen's work gave the order once finished.
    /// </summary>
    public float QualityValue;
    /// <summary>
    /// Set when the order is cancelled; the jobs' update takes it out of the queue.
    /// </summary>
    public bool ShouldBeRemoved;

    public static WorkOrderModel FromRecipe(WorkRecipeModel recipe)
    {
        return new WorkOrderModel { Id = Guid.NewGuid(), RecipeId = recipe.Id, RequiredProgress = recipe.RequiredProgress };
    }
}
